/*
 * Adds a signed amount to an entity's attack-value modifier, creating the component with that
 * amount if absent. A zero modifier returns at once, so no zero-valued component is ever created.
 * CleanseAction removes the component entirely.
 */
using Action;
using Entitas;

namespace Action {
    public class ModifyAttackValueModifierAction : IActionData {
        public readonly EntityID entityID;
        private readonly int modifier;

        public ModifyAttackValueModifierAction(EntityID entityID, int modifier) {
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

            if (entity.hasAttackValueModifier) {
                // The value is accumulated. For example, +2 followed by -3 leaves -1. The
                // component is kept even when the sum is 0.
                entity.ReplaceAttackValueModifier(entity.attackValueModifier.modifier + modifier);
            }
            else {
                entity.AddAttackValueModifier(modifier);
            }

            return ActionResultFinished.Simple;
        }
    }
}
