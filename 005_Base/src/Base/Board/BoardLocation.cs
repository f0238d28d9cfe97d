using Godot;
using System;

namespace Base.Board
{
	public struct BoardLocation
	{
		public int Row;
		public int Col;

		/// <summary>
		/// Private, so callers choose between the checked Create and CreateUnsafe.
		/// </summary>
		BoardLocation( int row, int col )
		{
			Row = row;
			Col = col;
		}

		/// <summary>
		/// Creates a BoardLocation.
		/// Throws an exception if the row/col pair is invalid.
		/// </summary>
		public static BoardLocation Create( int row, int col )
		{
			if ( !BoardUtils.IsValid( row, col ) )
			{
				throw new Exception( "Invalid board location!" );
			}

			return new BoardLocation( row, col );
		}

		/// <summary>
		/// Creates a BoardLocation.
		/// Will not check if the location is valid, so please use with care.
		/// </summary>
		public static BoardLocation CreateUnsafe( int row, int col )
		{
			return new BoardLocation( row, col );
		}

		public override bool Equals( object obj )
		{
			return ( obj is BoardLocation ) && Equals( (BoardLocation) obj );
		}

		public bool Equals( BoardLocation p )
		{
			return ( Row == p.Row ) && ( Col == p.Col );
		}

		public override int GetHashCode()
		{
			return ( Row, Col ).GetHashCode();
		}

		public static bool operator ==( BoardLocation lhs, BoardLocation rhs )
		{
			return lhs.Equals( rhs );
		}

		public static bool operator !=( BoardLocation lhs, BoardLocation rhs )
		{
			return !( lhs == rhs );
		}

		/// <summary>
		/// The default hashcode is based on the hashcode of a tuple
		/// which can vary between runs. This does not.
		/// </summary>
		public int GetStableHashCode()
		{
			// Row-major with five columns: row 2, col 3 gives 13. Each cell gets a distinct value
			// only while Col is 0 to 4.
			return Col + 5 * Row;
		}

		public override string ToString()
		{
			return $"BoardLocation: row: {Row}, col: {Col}";
		}

		public int ToInt()
		{
			// Same row-major index as GetStableHashCode.
			return Col + Row * 5;
		}

		public static BoardLocation operator +( BoardLocation a, BoardDirection b )
		{
			// This is not checked against the board, so stepping off an edge yields a location
			// Create would reject.
			return new BoardLocation( a.Row + BoardUtils.GetBoardDirectionRowDiff( b ), a.Col + BoardUtils.GetBoardDirectionColDiff( b ) );
		}
	}
}
