/*
 * Takes one copy of a card data ID out of the dungeon-run deck on a real GameContext that has that
 * deck. It also flags the first matching entity in the DungeonRunDeck area as destroyed. Other
 * contexts, or a game without the deck component, see no change.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Card;

namespace Action {
    public class PermanentlyRemoveCardFromDeckAction : SimpleAction {
        private readonly Base.Card.CardDataID cardDataID;

        public PermanentlyRemoveCardFromDeckAction(Base.Card.CardDataID cardDataID) {
            this.cardDataID = cardDataID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var gameContext = context.GameOrSimContext as GameContext;
            if (gameContext != null && gameContext.hasDungeonRunDeck) {
                gameContext.ReplaceDungeonRunDeck(RemoveCard(gameContext.dungeonRunDeck.cards, cardDataID).ToArray());
                // Only the first entity whose card data equals the ID is flagged, in step with
                // removing a single copy from the list.
                var entity = gameContext.GetEntitiesWithCardArea(CardArea.DungeonRunDeck).FirstOrDefault(c => c.card.data == cardDataID);
                if (entity != null) {
                    entity.isDestroyed = true;
                }
            }

            yield break;
        }

        /// <summary>
        /// Copies the deck and removes only the first equal entry. For example, [A, B, A] minus A
        /// gives [B, A]. If there is no match, the copy is returned unchanged.
        /// </summary>
        private IEnumerable<CardDataID> RemoveCard(IEnumerable<CardDataID> baseDeck, CardDataID toRemove) {
            var result = baseDeck.ToList();
            for (var i = 0; i < result.Count; i++) {
                if (result[i] != toRemove) continue;
                result.RemoveAt(i);
                break;
            }

            return result;
        }
    }
}
