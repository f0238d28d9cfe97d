/*
 * Adds a signed amount to an entity's sticky offset, creating the component with that amount if
 * absent. A zero modifier is a no-op, so it never adds a component holding 0. A missing entity is
 * also ignored.
 */
using Action;
using Entitas;

namespace Action {
    public class ModifyStickyOffsetAction : IActionData {
        private readonly EntityID entityID;
        private readonly int modifier;

        public ModifyStickyOffsetAction(EntityID entityID, int modifier) {
            this.entityID = entityID;
            this.modifier = modifier;
        }

        public IActionResult Act(ActionExecutionContext context, object payload) {
            if (modifier == 0) {
                return ActionResultFinished.Simple;
            }

            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }

            if (entity.hasStickyOffset) {
                // The value is accumulated rather than set. For example, offset 3 with modifier -1
                // becomes 2. The component stays even when the sum reaches 0.
                entity.ReplaceStickyOffset(entity.stickyOffset.offset + modifier);
            }
            else {
                entity.AddStickyOffset(modifier);
            }

            return ActionResultFinished.Simple;
        }
    }
}
