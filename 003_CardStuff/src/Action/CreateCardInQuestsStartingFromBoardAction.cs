/*
 * Creates a card from a card data ID, puts it on the board at the given location, and yields a
 * one-step delay followed by an action that moves the new card to the quests area over the given
 * number of ticks.
 */
using System.Collections.Generic;
using Core.Card;
using Base.Board;
using Base.Card;

namespace Action
{
    public class CreateCardInQuestsStartingFromBoardAction : SimpleAction
    {
        readonly CardDataID cardDataID;
        readonly BoardLocation location;
        private readonly int ticks;
        public CreateCardInQuestsStartingFromBoardAction (CardDataID cardDataID, BoardLocation location, int ticks = 20) {
            this.cardDataID = cardDataID;
            this.location = location;
            this.ticks = ticks;
        }
        public override IEnumerable<IActionData> Act (ActionExecutionContext context)
        {
            var newCard = CardUtils.CreateCard(context.GameOrSimContext, cardDataID);
            CardUtils.MoveCardToBoard(newCard, context.GameOrSimContext, location);
            // Because the delay is yielded before the move, the card stays on the board for one
            // delay step before it starts moving.
            yield return new DelayAction(1);
            yield return new MoveCardToQuestsAction(newCard.iD.value, ticks);
        }
    }
}
