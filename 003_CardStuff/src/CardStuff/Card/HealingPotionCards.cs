/*
 * Potions whose only effect is healing the hero on consume. The abstract base holds the
 * description, the keywords, the tags and the consume effect. Each concrete potion supplies just
 * the Heal formula, which is used both for the {heal} placeholder and for the actual
 * HealTargetAction.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using Core.Action;

namespace CardStuff.Card
{
    /// <summary>
    /// Potions that heal the Hero.
    /// </summary>
    public abstract class BasicHealingPotionCardBehavior : BasicPotionCardBehavior
    {
        /// <summary>
        /// Subclasses decide how the heal scales with quality. Everything else in the base reads
        /// its amount from here.
        /// </summary>
        protected abstract int Heal(int quality);

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Heal {heal}[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("heal", Heal(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Heal;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Potion;
            yield return CardStuff.Utils.CardTag.Heal;
        }

        public override IEnumerable<IActionData> OnConsume(IGameOrSimEntity hero, CardDataID cardID, IGameOrSimContext context)
        {
            // Quality comes from the consumed card's CardDataID, not from an entity, since the
            // potion is consumed by ID.
            yield return new HealTargetAction(hero.iD.value, Heal(cardID.QualityModifier), true);
        }
    }

    public class LargeHPPotionCardBehavior : BasicHealingPotionCardBehavior
    {
        /// <summary>
        /// Two heal per quality step on a base of 10. For example, quality 2 heals 14.
        /// </summary>
        protected override int Heal(int quality) => 10 + quality * 2;
    }

    public class GreaterHealPotionCardBehavior : BasicHealingPotionCardBehavior
    {
        /// <summary>
        /// Same slope as the large potion with a base of 6. For example, quality 2 heals 10.
        /// </summary>
        protected override int Heal(int quality) => 6 + quality * 2;
    }
}
