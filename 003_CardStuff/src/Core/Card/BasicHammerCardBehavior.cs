/*
 * Gives hammer weapons a close-range attack worth the card's simple attack value plus the summed
 * modifiers of every active HammerArtisanBuff. It also tags them as hammers and marks them as slow
 * attacks.
 */
using Action;
using Base.Card;
using CardStuff.Card;
using CardStuff.Utils;
using System.Collections.Generic;
using System.Linq;

namespace Core.Card
{
    public abstract class BasicHammerCardBehavior : BasicWeaponCardBehavior
    {
        public override (int value, AttackType type)? TryGetResolvedAttackValueAndType(IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            // For example, a simple value of 22 with two buffs of modifier 2 resolves to 26. With
            // no buffs the sum is 0.
            var bonus = context.FilterBuffs<HammerArtisanBuff>()
                .Sum(b => b.Modifier);
            return (GetSimpleAttackValue(card) + bonus, AttackType.CloseRange);
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Hammer;
        }

        public override bool IsSlowAttack => true;
    }
}
