/*
 * Identifies a card by base ID, quality number and modifier list, with value equality, a string
 * form and a parser that reads that form back. ToString writes the base ID, the quality digits,
 * then each modifier after a "|", which is the layout TryParseFromString matches before parsing
 * modifier names as CardModifier values.
 */
using CardStuff.Base.Card;
using Godot;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Base.Card
{
	public readonly struct CardDataID : IEquatable<CardDataID>
	{
		public readonly string BaseID;
		public readonly int QualityModifier;
		public readonly CardModifier[] Modifiers;

		public CardDataID( string baseID, int qualityModifier = 0, CardModifier[] modifiers = null )
		{
			BaseID = baseID;
			QualityModifier = qualityModifier;
			// A null modifier list becomes an empty array, so ToString can read Modifiers.Length.
			Modifiers = modifiers ?? new CardModifier[0];
		}

		public override bool Equals( object obj )
		{
			return obj is CardDataID && Equals( (CardDataID) obj );
		}

		private static bool BothNullOrSequenceEquals<T>( System.Collections.Generic.IEnumerable<T> left, System.Collections.Generic.IEnumerable<T> right )
		{
			if ( left == null && right == null )
			{
				return true;
			}

			if ( left == null || right == null )
			{
				return false;
			}

			return left.SequenceEqual( right );
		}

		public bool Equals( CardDataID other )
		{
			return BaseID == other.BaseID
				&& QualityModifier == other.QualityModifier
				&& BothNullOrSequenceEquals( Modifiers, other.Modifiers );
		}

		public override int GetHashCode()
		{
			// Modifiers are left out of the hash; IDs that differ only in modifiers share a hash,
			// which still agrees with Equals.
			return HashCode.Combine( BaseID, QualityModifier );
		}

		public static bool operator ==( CardDataID left, CardDataID right )
		{
			return left.Equals( right );
		}

		public static bool operator !=( CardDataID left, CardDataID right )
		{
			return !( left == right );
		}

		public override string ToString()
		{
			if ( Modifiers.Length == 0 )
			{
				return $"{BaseID}{QualityModifier}";
			}

			return $"{BaseID}{QualityModifier}|{string.Join( "|", Modifiers )}";
		}

		public static bool TryParseFromString( string input, out CardDataID id )
		{
			Regex regex;
			// Only for "holyBlade" inputs does quality take all trailing digits: "holyBlade12"
			// gives base "holyBlade", quality 12, while "abc12" gives base "abc1", quality 2.
			if ( input.StartsWith( "holyBlade" ) )
			{
				regex = new Regex( "^([a-zA-Z]+)(\\d+)(\\|([a-zA-Z\\|]*))?$" );
			}
			else
			{
				regex = new Regex( @"^([a-zA-Z0-9]+)(\d)(\|([a-zA-Z\|]*))?$" );
			}
			
			Match m = regex.Match( input );
			if ( m.Success )
			{
				int quality = int.Parse( m.Groups[2].Value );
				string modString = m.Groups[4].Value;
				// Enum.Parse throws on an unknown modifier name instead of making this return
				// false.
				CardModifier[] mods = modString != ""
					? modString.Split( '|' ).Select( mr => (CardModifier) Enum.Parse( typeof( CardModifier ), mr ) ).ToArray()
					: new CardModifier[0];
				id = new CardDataID( m.Groups[1].Value, quality, mods );
				return true;
			}

			id = default( CardDataID );
			return false;
		}
	}
}
