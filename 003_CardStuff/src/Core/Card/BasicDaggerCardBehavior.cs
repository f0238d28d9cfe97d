/*
 * Base for daggers. It tags the card as Dagger, adds the modifiers of every active
 * DaggerArtisanBuff to the attack, and makes the attack ranged while any such buff exists.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Core.Card;
using CardStuff.Card;
using CardStuff.Utils;

namespace Core.Card
{
	public abstract class BasicDaggerCardBehavior : BasicWeaponCardBehavior
	{
		public override IEnumerable<CardTag> ProvidesTags()
		{
			yield return CardTag.Dagger;
		}
		
		public override int? TryGetResolvedAttackValue(IGameOrSimEntity card, IGameOrSimContext context)
		{
			// With no buffs the sum is 0, so the simple value is returned unchanged. A simple
			// attack of 5 with buffs of +1 and +2 gives 8.
			var otherModifiersModifier = context.FilterBuffs<DaggerArtisanBuff>().Sum(b => b.Modifier);
			
			return GetSimpleAttackValue(card) + otherModifiersModifier;
		}
		
		/// <summary>
		/// Sealed, so no dagger subclass can bypass the buff check.
		/// </summary>
		public sealed override Base.Card.AttackType GetResolvedAttackType(IGameOrSimEntity card, IGameOrSimContext context)
		{
			if (context.FilterBuffs<DaggerArtisanBuff>().Any())
				return Base.Card.AttackType.Ranged;
				
			return base.GetResolvedAttackType(card, context);
		}
	}
}
