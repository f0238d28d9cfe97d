/*
 * Plays a fizzle effect on an existing target: a 30-tick pause, then the fizzled animation and
 * sound together, then another 30-tick pause. A missing target yields nothing.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Action;

namespace Core.Action
{
    public class FizzleAction : SimpleAction
    {
        private readonly EntityID targetID;

        public FizzleAction(EntityID targetID)
        {
            this.targetID = targetID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            if (target == null)
            {
                yield break;
            }

            yield return new DelayAction(30);
            yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("fizzled"));
            yield return new TriggerSoundAction("fizzled");
            yield return new DelayAction(30);
        }
    }
}
