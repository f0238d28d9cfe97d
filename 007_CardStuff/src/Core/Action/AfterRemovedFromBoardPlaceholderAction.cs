/*
 * Carries why a card left the board and what type it was, yet yields nothing when executed, so all
 * it offers is the two read-only fields that other code can read.
 */
using Core.Card;

namespace Core.Action
{
    public class AfterRemovedFromBoardPlaceholderAction: global::Action.SimpleAction
    {
        public readonly RemoveFromBoardReason reason;
        public readonly Base.Card.CardType cardType;

        public AfterRemovedFromBoardPlaceholderAction(RemoveFromBoardReason reason, Base.Card.CardType cardType)
        {
            this.reason = reason;
            this.cardType = cardType;
        }

        public override global::System.Collections.Generic.IEnumerable<global::Action.IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
}
