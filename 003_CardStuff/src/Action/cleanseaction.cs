/*
 * Removes the poison, sleeping and attack-value-modifier components from an entity, each only when
 * present. It yields no actions. Since Act is an iterator, the removals happen only when the
 * sequence is enumerated.
 */
using System.Collections.Generic;
using Action;
using Entitas;

namespace Action {
    public class CleanseAction : SimpleAction {
        private readonly EntityID entityID;

        public CleanseAction(EntityID entityID) {
            this.entityID = entityID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) {
                yield break;
            }

            if (entity.hasPoison) {
                entity.RemovePoison();
            }

            if (entity.hasSleeping) {
                entity.RemoveSleeping();
            }

            if (entity.hasAttackValueModifier) {
                entity.RemoveAttackValueModifier();
            }
        }
    }
}
