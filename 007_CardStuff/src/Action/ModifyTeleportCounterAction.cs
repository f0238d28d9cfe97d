/*
 * Sets or increments an entity's teleport counter. Absolute mode stores the value directly;
 * relative mode adds it to the current count, with a missing component counted as 0, so -1 on a
 * fresh entity stores -1. No follow-up actions are yielded.
 */
using System.Collections.Generic;
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class ModifyTeleportCounterAction : SimpleAction {
        readonly EntityID entityID;
        readonly int value;
        readonly bool absolute;

        public ModifyTeleportCounterAction(EntityID entityID, int value, bool absolute) {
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
                entity.ReplaceTeleportCounter(value);
            } else {
                int currentValue = entity.hasTeleportCounter ? entity.teleportCounter.value : 0;
                entity.ReplaceTeleportCounter(currentValue + value);
            }
        }
    }
}
