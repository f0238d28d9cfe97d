/*
 * Subclasses yield sub-actions, and Act ignores the payload and returns them as a finished result
 * wrapped in one SequenceAction.
 */
using System.Collections.Generic;

namespace Action;

public abstract class SimpleAction: IActionData {

    public IActionResult Act(ActionExecutionContext context, object payload) {
        return new ActionResultFinished(new SequenceAction(Act(context)));
    }

    public abstract IEnumerable<IActionData> Act(ActionExecutionContext context);
}
