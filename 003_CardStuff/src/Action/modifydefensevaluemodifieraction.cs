/*
 * Adds a signed amount to an entity's defense-value modifier, creating the component with that
 * amount if absent. A zero modifier is a no-op, so no zero-valued component is created. A missing
 * entity is ignored.
 */
using Action;
using Entitas;

namespace Action {
    public class ModifyDefenseValueModifierAction : IActionData {
        private readonly EntityID entityID;
        private readonly int modifier;

        public ModifyDefenseValueModifierAction(EntityID entityID, int modifier) {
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

            if (entity.hasDefenseValueModifier) {
                // The value is accumulated. For example, 1 plus 2 gives 3. The component stays
                // even when the sum is 0.
                entity.ReplaceDefenseValueModifier(entity.defenseValueModifier.modifier + modifier);
            }
            else {
                entity.AddDefenseValueModifier(modifier);
            }

            return ActionResultFinished.Simple;
        }
    }
}
