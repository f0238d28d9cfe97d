/*
 * Sets or changes an entity's channelling value. Absolute mode replaces it with the value;
 * relative mode adds the value to the current one, treats a missing component as 0 and stores the
 * sum without clamping.
 */
using System.Collections.Generic;
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class ModifyChannelingAction : SimpleAction
    {
        readonly EntityID entityID;
        readonly int value;
        readonly bool absolute;

        public ModifyChannelingAction(EntityID entityID, int value, bool absolute) {
            this.entityID = entityID;
            this.value = value;
            this.absolute = absolute;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                yield break;
            }

            if (absolute) {
                entity.ReplaceChannelling(value);
            } else {
                // Only a relative change of exactly -1 plays the tick animation and sound, queued
                // before the new value is written; other decrements update silently.
                if (value == -1) {
                    yield return new CardStuff.Action.TriggerAnimationAction(entity.iD.value, new AnimationTrigger("tick"));
                    yield return new CardStuff.Action.TriggerSoundAction("tick");
                }
                int currentValue = entity.hasChannelling ? entity.channelling.value : 0;
                entity.ReplaceChannelling(currentValue + value);
            }
        }
    }
}
