/*
 * Defines an action whose Act ends at once and yields no follow-up actions.
 */
using System.Collections.Generic;
using Action;

namespace Core.Action
{
    public class BeforeEnemyAttackPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
}
