/*
 * Retreats a monster that is on the board by handing it to TryToRemoveFromBoardAction with the
 * Retreat reason, unless this is the last regular room of the floor.
 */
using System;
using System.Collections.Generic;
using Action;
using Core.Action;
using Core.Card;
using Core.Utils;

namespace Core.Action
{
    public class CowardlyOrShiftyRetreatMonsterAction : SimpleAction
    {
        public readonly EntityID targetID;

        public CowardlyOrShiftyRetreatMonsterAction(EntityID targetID)
        {
            this.targetID = targetID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            // Only monsters on the board can retreat.
            if (target == null || !target.hasID || !target.hasBoardLocation || !target.hasCardArea || target.cardArea.Area != Base.Card.CardArea.Board) yield break;

            // On the floor's last regular room, a retreat yields no actions.
            if (context.GameOrSimContext.IsLastRegularRoomOfFloor) yield break;
            
            // Removal can still be blocked there, for example by a card that is immune to being
            // removed.
            yield return new TryToRemoveFromBoardAction(this.targetID, RemoveFromBoardReason.Retreat);
        }
    }
}
