/*
 * Quick-equip armor with a flat defense of 1 whose equip hook heals the hero by 2 + quality.
 */
using System.Collections.Generic;
using Action;
using Core.Action;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Quick-equip armor that heals the hero when equipped.
    /// </summary>
    public class CapOfHealingCardBehavior : BasicArmorCardBehavior
    {
        public override bool IsQuickEquip => true;

        /// <summary>
        /// Quality 0 heals 2, quality 3 heals 5.
        /// </summary>
        public int Heal(int quality) => 2 + quality;

        /// <summary>
        /// Flat 1 whatever the quality; only the heal scales.
        /// </summary>
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 1;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Quick Equip[/b]: [b]heal {heal}[/b]";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("heal", Heal(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.QuickEquip;
            yield return KeywordID.Heal;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Without a hero nothing is yielded; the heal targets the hero's ID with the equipped
            // card's quality.
            if (hero != null) yield return new HealTargetAction(hero.iD.value, Heal(card.card.data.QualityModifier), true);
        }
    }
}
