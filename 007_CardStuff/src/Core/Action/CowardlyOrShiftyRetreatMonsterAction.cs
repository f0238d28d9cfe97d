/*
 * Makes a monster retreat by yielding one removal request with reason Retreat. It does nothing if
 * the target is gone, lacks location or area data, is not in the Board area, or this is the
 * floor's last regular room.
 */
using System;
using System.Collections.Generic;
using Godot;
using Action;
using Core.Card;


namespace Core.Action {

public class CowardlyOrShiftyRetreatMonsterAction : SimpleAction {

    public readonly EntityID targetID;

    public CowardlyOrShiftyRetreatMonsterAction(EntityID targetID) {
        this.targetID = targetID;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context) {

        IGameOrSimEntity target = context.GameOrSimContext._GetEntityWithID(targetID);

        if (target == null || !target.hasID || !target.hasBoardLocation || !target.hasCardArea
             || target.cardArea.Area != global::Base.Card.CardArea.Board) {
            yield break;
        }

        // In the floor's last regular room nothing is yielded, so the monster stays on the board.
        if (context.GameOrSimContext.IsLastRegularRoomOfFloor) {
            yield break;
        }

        yield return new TryToRemoveFromBoardAction(this.targetID, RemoveFromBoardReason.Retreat);
    }
}

}
