/*
 * Adds a signed change to an entity's sleep counter and wakes it when the result reaches zero or
 * below. The matching animation is returned as a follow-up action, plus a debuff sound when sleep
 * increases.
 */
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class SleepAction : IActionData
    {
        readonly EntityID entityID;
        public readonly int change;
        
        public SleepAction(EntityID entityID, int change) {
            this.entityID = entityID;
            this.change = change;
        }

        public IActionResult Act(ActionExecutionContext context, object payload) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }

            var targetSleeping = (entity.hasSleeping ? entity.sleeping.value : 0) + change;
            // Sleep 2 with change -3 gives -1: the component is removed and wakeUp plays. If the
            // entity was not sleeping, nothing follows.
            if (targetSleeping <= 0) {
                if (entity.hasSleeping) {
                    entity.RemoveSleeping();
                    return new ActionResultFinished(new CardStuff.Action.TriggerAnimationAction(entityID, new AnimationTrigger("wakeUp")));
                }
                else {
                    return ActionResultFinished.Simple;
                }
            }
            
            entity.ReplaceSleeping(targetSleeping);
            // A change of 0, or a negative change too small to wake the entity, replays only the
            // sleep animation, without the sound.
            if (change > 0) {
                return new ActionResultFinished(
                    new SequenceAction(
                        new CardStuff.Action.TriggerAnimationAction(entityID, new AnimationTrigger("sleep")),
                        new CardStuff.Action.TriggerSoundAction("debuff")
                    )
                );
            } else {
                return new ActionResultFinished(new CardStuff.Action.TriggerAnimationAction(entityID, new AnimationTrigger("sleep")));
            }
        }
    }
}
