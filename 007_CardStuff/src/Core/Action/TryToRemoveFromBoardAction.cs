/*
 * Tries to take a card off the board. If the card's behavior is immune to removal, an immune
 * animation and a short delay play instead; the EndOfRound reason overrides that immunity.
 * Otherwise the behavior's own removal actions are yielded, followed by a placeholder that carries
 * the reason and the card type.
 */
using System;
using System.Collections.Generic;
using Base.Board;
using Base.Card;
using Core.Card;
using CardStuff.Card;
using Action;

namespace Core.Action {

public class TryToRemoveFromBoardAction : SimpleAction {

    public readonly EntityID targetID;

    public readonly RemoveFromBoardReason reason;

    public TryToRemoveFromBoardAction(EntityID targetID, RemoveFromBoardReason reason) {
        this.targetID = targetID;
        this.reason = reason;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context) {

        IGameOrSimEntity target = context.GameOrSimContext._GetEntityWithID(targetID);


        // An entity missing an ID, location or area, or one outside the Board area, yields
        // nothing.
        if (target != null && target.hasID && target.hasBoardLocation && target.hasCardArea) {
            if (target.cardArea.Area != CardArea.Board) {
                yield break;
            }

            // The type is read up front, before any of the behavior's removal actions are yielded
            // and run.
            CardType targetCardType = CardUtils.GetCardType(target);

            ICardBehavior targetCardBehavior = CardRepository.GenerateCardBehaviorFromData(target.card.data);

            if (targetCardBehavior.ImmuneToBeingRemovedFromBoard && this.reason != RemoveFromBoardReason.EndOfRound) {
                yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune"));

                yield return new DelayAction(30);
            } else {
                foreach (IActionData action in targetCardBehavior.OnTryToRemoveFromBoard(target, context.GameOrSimContext, reason)) {
                    yield return action;
                }

                yield return new AfterRemovedFromBoardPlaceholderAction(reason, targetCardType);
            }
        }
    }



}



}
