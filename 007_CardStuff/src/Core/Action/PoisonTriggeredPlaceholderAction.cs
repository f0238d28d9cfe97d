/*
 * Does nothing itself; it is yielded as a marker after a poison round has hit at least one card.
 */
using System.Collections.Generic;
using Action;

namespace Core.Action;

public class PoisonTriggeredPlaceholderAction : SimpleAction
{
    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        yield break;
    }
}
