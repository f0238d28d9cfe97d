/*
 * Clears an entity's card-active component if present, undoing ActivateCardAction. A missing
 * entity, or one that is not active, is a no-op.
 */
using Action;
using Entitas;

namespace Action {
    public class DeactivateCardAction : IActionData {
        private readonly EntityID entityID;

        public DeactivateCardAction(EntityID entityID) {
            this.entityID = entityID;
        }

        public IActionResult Act(ActionExecutionContext context, object payload) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }

            if (entity.hasCardActive) {
                entity.RemoveCardActive();
            }

            return ActionResultFinished.Simple;
        }
    }
}
