/*
 * Removes an entity's channelling component if it has one. Missing entities and entities without
 * channelling are left unchanged, and no actions are yielded.
 */
using System.Collections.Generic;
using Entitas;

namespace Action {
    public class RemoveChannelingAction : SimpleAction {
        private readonly EntityID entityID;

        public RemoveChannelingAction(EntityID entityID) {
            this.entityID = entityID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) {
                yield break;
            }

            if (entity.hasChannelling) {
                entity.RemoveChannelling();
            }
        }
    }
}
