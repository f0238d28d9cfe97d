/*
 * Marks a card entity as active by setting or replacing its card-active component with the wiggle
 * flag. Entities that are missing or have no card are ignored. DestroyCardAction brackets buff
 * effects between this and DeactivateCardAction.
 */
using Action;
using Entitas;

namespace Action {
    public class ActivateCardAction : IActionData {
        private readonly EntityID entityID;
        private readonly bool includingWiggle;

        public ActivateCardAction(EntityID entityID, bool includingWiggle = true) {
            this.entityID = entityID;
            this.includingWiggle = includingWiggle;
        }

        public IActionResult Act(ActionExecutionContext context, object payload) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }

            if (!entity.hasCard) {
                return ActionResultFinished.Simple;
            }

            // Replace both adds and overwrites the component, so re-activating only updates the
            // wiggle flag.
            entity.ReplaceCardActive(includingWiggle);
            return ActionResultFinished.Simple;
        }
    }
}
