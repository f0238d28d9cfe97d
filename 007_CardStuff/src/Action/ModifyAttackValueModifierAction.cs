/*
 * Adds a delta to an entity's attack value modifier. The component is created with the delta when
 * absent and summed into otherwise: existing 2 plus -3 becomes -1, and 2 plus -2 keeps the
 * component at 0.
 */
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class ModifyAttackValueModifierAction : IActionData
    {
        public readonly EntityID entityID;
        readonly int modifier;

        public ModifyAttackValueModifierAction(EntityID entityID, int modifier) {
            this.entityID = entityID;
            this.modifier = modifier;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload) {
            // A zero delta returns before the lookup, so no zero-valued component is ever created
            // here.
            if (modifier == 0) {
                return ActionResultFinished.Simple;
            }

            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }
            
            if (entity.hasAttackValueModifier) {
                entity.ReplaceAttackValueModifier(entity.attackValueModifier.modifier + modifier);
            } else {
                entity.AddAttackValueModifier(modifier);
            }
            
            return ActionResultFinished.Simple;
            
        }
    }
}
