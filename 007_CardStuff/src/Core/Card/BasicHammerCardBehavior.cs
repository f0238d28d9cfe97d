/*
 * Adds the Modifier of every HammerArtisanBuff in the context to the weapon's simple attack value,
 * so base 3 with buffs of 1 and 2 resolves to 6; it also marks the attack slow and tags the card
 * Hammer.
 */
using System.Collections.Generic;
using System.Linq;
using CardStuff.Utils;

namespace Core.Card
{
    public abstract class BasicHammerCardBehavior : BasicWeaponCardBehavior
    {
        public override int? TryGetResolvedAttackValue(IGameOrSimEntity card, IGameOrSimContext context)
        {
            var hammerArtisanBuff = context.FilterBuffs<CardStuff.Card.HammerArtisanBuff>()
                .Sum(b => b.Modifier);

            return GetSimpleAttackValue(card) + hammerArtisanBuff;
        }

        public override bool IsSlowAttack => true;

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Hammer;
        }
    }
}
