/*
 * Sets an entity's teleport counter, either to an absolute value or by adding to the current one,
 * where absent counts as 0. There is no clamping or removal, so the counter may become zero or
 * negative and the component remains.
 */
using System.Collections.Generic;
using Entitas;

namespace Action {
    public class ModifyTeleportCounterAction : SimpleAction {
        private readonly EntityID entityID;
        private readonly int value;
        private readonly bool absolute;

        public ModifyTeleportCounterAction(EntityID entityID, int value, bool absolute = false) {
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
                entity.ReplaceTeleportCounter(value);
            }
            else {
                var existing = entity.hasTeleportCounter ? entity.teleportCounter.value : 0;
                entity.ReplaceTeleportCounter(existing + value);
            }
        }
    }
}
