/*
 * Adds a card data ID to the game's banished list with duplicates removed. It runs only on a real
 * GameContext that already has the banished-cards component. In any other context, or without that
 * component, it does nothing and yields no actions.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Card;

namespace Action {
    /// <summary>
    /// Stores the card data to banish. Appending and then taking Distinct means banishing the same
    /// ID twice leaves one entry.
    /// </summary>
    public class BanishCardAction : SimpleAction {
        private readonly CardDataID cardDataID;

        public BanishCardAction(CardDataID cardDataID) {
            this.cardDataID = cardDataID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var gameContext = context.GameOrSimContext as GameContext;
            if (gameContext != null && gameContext.hasBanishedCards) {
                var banished = gameContext.banishedCards.cards.Append(cardDataID);
                gameContext.ReplaceBanishedCards(banished.Distinct().ToArray());
            }

            yield break;
        }
    }
}
