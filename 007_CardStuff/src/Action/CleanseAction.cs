/*
 * Clears poison, sleeping and the attack value modifier from one entity. Each component is removed
 * only if present, so an entity with none of them is left unchanged, and no follow-up actions are
 * yielded.
 */
using System.Collections.Generic;
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class CleanseAction : SimpleAction {
        readonly EntityID entityID;
        
        public CleanseAction(EntityID entityID) {
            this.entityID = entityID;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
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
