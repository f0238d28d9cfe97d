/*
 * Marker action with no data whose run yields nothing.
 */
using System.Collections.Generic;
using Action;

namespace Core.Action
{
    public class CastSpellPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
}
