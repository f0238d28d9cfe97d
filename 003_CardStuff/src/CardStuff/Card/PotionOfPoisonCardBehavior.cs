/*
 * A potion that, when consumed, applies Poison to each enemy card on the board. The amount scales
 * with quality through Poison. Poison also fills the description's placeholder, so the text and
 * the effect always agree.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;

namespace CardStuff.Card
{
    public class PotionOfPoisonCardBehavior : BasicPotionCardBehavior
    {
        /// <summary>
        /// 3 plus quality: quality 0 applies 3 and quality 2 applies 5.
        /// </summary>
        public int Poison(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Apply [b]{poison} Poison[/b] to all Monsters";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("poison", Poison(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Poison;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Potion;
            yield return CardStuff.Utils.CardTag.Poison;
        }

        public override IEnumerable<IActionData> OnConsume(IGameOrSimEntity hero, CardDataID cardID, IGameOrSimContext context)
        {
            // The enemy list is copied before any action is yielded, so changes to the board
            // during resolution cannot disturb the loop.
            foreach (var monster in context._GetEnemyCardsOnBoard(false).ToList())
            {
                // The amount uses the consumed card ID's QualityModifier, the same input the
                // description uses.
                yield return new ApplyPoisonAction(monster.iD.value, Poison(cardID.QualityModifier));
            }
        }
    }
}
