/*
 * Adds the sum of all SwordArtisanBuff modifiers to every sword's attack and tags it Sword.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using CardStuff.Card;
using CardStuff.Utils;

namespace Core.Card
{
    /// <summary>
    /// Base for swords: tagged as Sword, with damage boosted by SwordArtisan buffs.
    /// </summary>
    public abstract class BasicSwordCardBehavior : BasicWeaponCardBehavior
    {
        public override (int value, AttackType type)? TryGetResolvedAttackValueAndType(IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            // The sum is 0 without buffs; with buffs of 1 and 2, a base attack of 5 resolves to 8.
            var bonus = context.FilterBuffs<SwordArtisanBuff>().Sum(b => b.Modifier);
            return (GetSimpleAttackValue(card) + bonus, GetAttackType());
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Sword;
        }
    }
}
