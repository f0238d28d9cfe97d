/*
 * Declares two actions whose Act ends at once and yields nothing, so executing either produces no
 * follow-up actions.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Card;

namespace Core.Action
{
    public class ExitRoomPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    public class OnAfterCollectLootPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
}
