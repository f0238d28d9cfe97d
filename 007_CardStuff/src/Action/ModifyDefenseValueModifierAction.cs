/*
 * Accumulates a delta into an entity's defense value modifier, adding the component when it is
 * absent and summing otherwise; for example, 1 followed by +2 gives 3.
 */
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class ModifyDefenseValueModifierAction : IActionData
    {
        readonly EntityID entityID;
        readonly int modifier;

        public ModifyDefenseValueModifierAction(EntityID entityID, int modifier) {
            this.entityID = entityID;
            this.modifier = modifier;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload) {
            // A zero delta exits before the entity lookup, so no component holding 0 is created.
            if (modifier == 0) {
                return ActionResultFinished.Simple;
            }

            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }
            
            if (entity.hasDefenseValueModifier) {
                entity.ReplaceDefenseValueModifier(entity.defenseValueModifier.modifier + modifier);
            } else {
                entity.AddDefenseValueModifier(modifier);
            }
            
            return ActionResultFinished.Simple;
            
        }
    }
}
