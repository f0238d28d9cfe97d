/*
 * Guards sleep changes by deferring to a sleep action with the same change. The exception is a
 * positive change on an entity immune to sleep, which plays an immune animation and a 30-unit
 * delay instead.
 */
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class TrySleepAction : IActionData
    {
        readonly EntityID entityID;
        public readonly int change;
        
        public TrySleepAction(EntityID entityID, int change) {
            this.entityID = entityID;
            this.change = change;
        }

        public IActionResult Act(ActionExecutionContext context, object payload) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }
            
            // cannot sleep
            if (change > 0 && entity.hasImmunityToSleep) {
                return new ActionResultFinished(
                    new SequenceAction(
                        new CardStuff.Action.TriggerAnimationAction(this.entityID, new AnimationTrigger("immune")),
                        new DelayAction(30)
                    )
                );
            }

            return new ActionResultFinished(new SleepAction(this.entityID, change));
        }
    }
}
