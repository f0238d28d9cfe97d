/*
 * A potion that, when consumed, deals fire damage to each enemy card on the board. The damage
 * scales with quality through Damage. Damage also fills the description's placeholder, so the text
 * and the effect use one formula.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using Core.Action;

namespace CardStuff.Card
{
    public class PotionOfFireCardBehavior : BasicPotionCardBehavior
    {
        /// <summary>
        /// 5 plus quality: quality 0 deals 5 and quality 2 deals 7.
        /// </summary>
        public int Damage(int quality) => 5 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Deal [b]{damage} damage[/b] to all Monsters";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.FireDamage;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Potion;
            yield return CardStuff.Utils.CardTag.FireDamage;
        }

        public override IEnumerable<IActionData> OnConsume(IGameOrSimEntity hero, CardDataID cardID, IGameOrSimContext context)
        {
            // ToList snapshots the enemies first, so monsters removed by earlier hurt actions do
            // not change the sequence being walked.
            foreach (var monster in context._GetEnemyCardsOnBoard(false).ToList())
            {
                // The quality comes from the consumed card ID's QualityModifier, which makes it
                // match the described value.
                yield return new HurtTargetAction(monster.iD.value, Damage(cardID.QualityModifier), HurtSource.Potion, HurtType.Fire);
            }
        }
    }
}
