/*
 * A potion that, when consumed, yields a TrySleepAction for each enemy card on the board. The
 * Sleep amount scales with quality through Sleep. Sleep also fills the description's placeholder,
 * so the text and the effect share one formula.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;

namespace CardStuff.Card
{
    public class PotionOfSleepCardBehavior : BasicPotionCardBehavior
    {
        /// <summary>
        /// 2 plus quality: quality 0 gives 2 and quality 3 gives 5.
        /// </summary>
        public int Sleep(int quality) => 2 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Apply [b]{sleep} Sleep[/b] to all Monsters";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("sleep", Sleep(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Sleep;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Potion;
            yield return CardStuff.Utils.CardTag.Sleep;
        }

        public override IEnumerable<IActionData> OnConsume(IGameOrSimEntity hero, CardDataID cardID, IGameOrSimContext context)
        {
            // The enemies are snapshotted with ToList before yielding, so the iteration does not
            // depend on later board changes.
            foreach (var monster in context._GetEnemyCardsOnBoard(false).ToList())
            {
                // The amount comes from the consumed card ID's QualityModifier, as the description
                // does.
                yield return new TrySleepAction(monster.iD.value, Sleep(cardID.QualityModifier));
            }
        }
    }
}
