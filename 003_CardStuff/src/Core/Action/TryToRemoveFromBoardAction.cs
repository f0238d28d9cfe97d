/*
 * Removes a card from the board by delegating to its card behavior. A card that is immune to
 * removal shows an immune animation instead, except at end of round. Entities that are missing,
 * lack components, or are outside the Board area are ignored.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Action;
using CardStuff.Card;
using Core.Card;

namespace Core.Action
{
    public class TryToRemoveFromBoardAction : SimpleAction
    {
        public readonly EntityID targetID;
        public readonly RemoveFromBoardReason reason;

        public TryToRemoveFromBoardAction(EntityID targetID, RemoveFromBoardReason reason)
        {
            this.targetID = targetID;
            this.reason = reason;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            if (target != null && target.hasID && target.hasBoardLocation && target.hasCardArea)
            {
                // Only cards in the Board area can be removed; anything else is left alone.
                if (target.cardArea.Area != Base.Card.CardArea.Board)
                {
                    yield break;
                }

                // The behavior is rebuilt from the card's data on every call.
                var behavior = CardRepository.GenerateCardBehaviorFromData(target.card.data);
                // Immunity blocks every reason except EndOfRound. The immune path yields the
                // animation and then a delay of 30.
                if (behavior.ImmuneToBeingRemovedFromBoard && reason != RemoveFromBoardReason.EndOfRound)
                {
                    yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune"));
                    yield return new DelayAction(30);
                }
                else
                {
                    // Whether and how the card leaves the board is decided entirely by
                    // OnTryToRemoveFromBoard for the given reason.
                    foreach (var action in behavior.OnTryToRemoveFromBoard(target, context.GameOrSimContext, reason))
                    {
                        yield return action;
                    }
                }
            }
        }
    }
}
