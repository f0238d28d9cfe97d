/*
 * A Weapon that, after it is equipped, force-drops every other Weapon in the hero's weapon gear
 * and then raises its own attack by AttackGain for each weapon dropped. AttackGain is 2 plus
 * quality, and the same value fills the description placeholder.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using Core.Action;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Weapon that drops every other equipped Weapon when equipped and gains attack for each.
    /// </summary>
    public class HighlanderCardBehavior : BasicWeaponCardBehavior
    {
        public int AttackGain(int quality) => 2 + quality;

        /// <summary>
        /// Base attack is 3 at every quality; quality only scales the gain per dropped weapon.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Equip[/b]: [b]drop[/b] other Weapons, gets +{attackGain} Attack for each";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("attackGain", AttackGain(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.Drop;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The card itself is excluded. The list is built with ToList before any drop is
            // yielded, so the count used below is fixed first.
            var others = context._GetCardsWithCardArea(CardArea.HeroGearWeapon)
                .Where(c => c != card && c.GetCardType() == CardType.Weapon).ToList();
            foreach (var other in others)
            {
                yield return new RequestDropCardAction(other.iD.value, RequestDropReason.ForceDrop);
            }
            // With no other Weapons no increase is issued. Example: two others at quality 1 give 2
            // × (2 + 1) = 6 attack.
            if (others.Count > 0)
            {
                yield return new IncreaseAttackAction(card.iD.value, others.Count * AttackGain(card.card.data.QualityModifier));
            }
        }
    }
}
