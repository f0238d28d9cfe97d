/*
 * Gates sleep changes behind sleep immunity. A positive change on an immune entity yields the
 * immune animation and a 30-unit delay instead of sleep. Any other case hands the change to
 * SleepAction, so waking (a negative change) ignores immunity. The change defaults to 1.
 */
using Action;
using Entitas;

namespace Action {
    public class TrySleepAction : IActionData {
        private readonly EntityID entityID;
        public readonly int change;

        public TrySleepAction(EntityID entityID, int change = 1) {
            this.entityID = entityID;
            this.change = change;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }

            if (change > 0 && entity.hasImmunityToSleep) {
                return new ActionResultFinished(new SequenceAction(new CardStuff.Action.TriggerAnimationAction(entityID, new AnimationTrigger("immune", null)), new DelayAction(30)));
            }
                
            return new ActionResultFinished(new SleepAction(entityID, change));
        }
    }
}
