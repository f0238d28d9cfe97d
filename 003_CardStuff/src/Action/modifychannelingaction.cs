/*
 * Sets an entity's channelling counter, either to an absolute value or by adding to the current
 * value, where absent counts as 0. A relative change of exactly -1 also yields the tick animation
 * and sound. The counter is never clamped or removed here; RemoveChannelingAction clears it.
 */
using System.Collections.Generic;
using CardStuff.Action;
using Entitas;

namespace Action {
    public class ModifyChannelingAction : SimpleAction {
        private readonly EntityID entityID;
        private readonly int value;
        private readonly bool absolute;

        public ModifyChannelingAction(EntityID entityID, int value, bool absolute = false) {
            this.entityID = entityID;
            this.value = value;
            this.absolute = absolute;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) {
                yield break;
            }

            if (absolute) {
                entity.ReplaceChannelling(value);
            }
            else {
                // Only a single-step countdown ticks. For example, channelling 3 with value -1
                // ticks and becomes 2, while -2 becomes 1 silently.
                if (value == -1) {
                    yield return new CardStuff.Action.TriggerAnimationAction(entity.iD.value, new AnimationTrigger("tick", null));
                    yield return new CardStuff.Action.TriggerSoundAction("tick");
                }

                var existing = entity.hasChannelling ? entity.channelling.value : 0;
                entity.ReplaceChannelling(existing + value);
            }
        }
    }
}
