/*
 * Marker action without data that yields no further actions.
 */
using System.Collections.Generic;
using Action;

namespace Core.Action
{
    public class PrepareSpellPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
}
