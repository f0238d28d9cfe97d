/*
 * Scroll that, when cast, applies poison equal to 4 plus the quality modifier to each enemy card
 * the context reports on the board, one action per monster.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using CardStuff.Utils;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Casting poisons every monster on the board.
    /// </summary>
    public class PoisonCloudScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Example: quality modifier 1 gives 5 poison.
        /// </summary>
        public int Poison(int quality) => 4 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Apply [b]{poison} Poison[/b] to each Monster";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("poison", Poison(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Poison;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Scroll;
            yield return CardTag.Poison;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Computed once, so every monster gets the same amount.
            var poison = Poison(card.card.data.QualityModifier);
            // ToList takes a snapshot of the monsters before the first action is yielded. An empty
            // board yields no actions.
            foreach (var monster in context._GetEnemyCardsOnBoard(false).ToList())
            {
                yield return new ApplyPoisonAction(monster.iD.value, poison);
            }
        }
    }
}
