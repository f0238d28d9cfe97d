/*
 * Adjusts an entity's sleep counter by a signed change and returns the animation and sound
 * matching the result. It is usually reached through TrySleepAction, which handles immunity before
 * this runs.
 */
using Action;
using CardStuff.Action;
using Entitas;

namespace Action {
    public class SleepAction : IActionData {
        private readonly EntityID entityID;
        public readonly int change;

        public SleepAction(EntityID entityID, int change) {
            this.entityID = entityID;
            this.change = change;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }

            // An absent component counts as 0. For example, sleeping 3 with change -1 gives 2, and
            // sleeping 1 with change -1 gives 0, which wakes the entity.
            var newSleeping = (entity.hasSleeping ? entity.sleeping.value : 0) + change;
            // At zero or below, the component is removed and wakeUp plays only if the entity was
            // asleep. An entity that was not asleep is left untouched and gets no animation.
            if (newSleeping <= 0) {
                if (entity.hasSleeping) {
                    entity.RemoveSleeping();
                    return new ActionResultFinished(new CardStuff.Action.TriggerAnimationAction(entityID, new AnimationTrigger("wakeUp", null)));
                }

                return ActionResultFinished.Simple;
            }

            entity.ReplaceSleeping(newSleeping);
            // A positive change plays the sleep animation with the debuff sound. A negative change
            // that leaves the entity still asleep plays only the sleep animation.
            if (change > 0) {
                return new ActionResultFinished(new SequenceAction(
                    new CardStuff.Action.TriggerAnimationAction(entityID, new AnimationTrigger("sleep", null)), new CardStuff.Action.TriggerSoundAction("debuff")));
            }
            return new ActionResultFinished(new CardStuff.Action.TriggerAnimationAction(entityID, new AnimationTrigger("sleep", null)));
        }
    }
}
