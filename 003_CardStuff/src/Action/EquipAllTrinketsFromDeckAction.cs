/*
 * Goes through the cards currently in the GameDeck area and yields one RequestEquipCardAction,
 * with false, for each card whose behavior, built from its data, is a BasicTrinketCardBehavior.
 * Cards of other kinds are skipped, and an empty deck yields nothing.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Card;
using Core.Action;
using Entitas;

namespace Action {
    public class EquipAllTrinketsFromDeckAction : SimpleAction {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var tempDeck = context.GameOrSimContext._GetCardsWithCardArea(CardArea.GameDeck);
            foreach (IGameOrSimEntity card in tempDeck) {
                var cardBehavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(card.card.data);
                if (cardBehavior is BasicTrinketCardBehavior) {
                    yield return new RequestEquipCardAction(card.iD.value, false);
                }
            }
        }
    }
}
