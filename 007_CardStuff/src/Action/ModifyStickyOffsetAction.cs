/*
 * Shifts an entity's sticky offset by a delta, adding the component with the delta when it is
 * absent and summing into it otherwise; for example, offset -1 plus 3 gives 2.
 */
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class ModifyStickyOffsetAction : IActionData
    {
        readonly EntityID entityID;
        readonly int modifier;

        public ModifyStickyOffsetAction(EntityID entityID, int modifier) {
            this.entityID = entityID;
            this.modifier = modifier;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload) {
            // A zero delta returns early, before the entity is looked up, leaving it unchanged.
            if (modifier == 0) {
                return ActionResultFinished.Simple;
            }

            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }
            
            if (entity.hasStickyOffset) {
                entity.ReplaceStickyOffset(entity.stickyOffset.offset + modifier);
            } else {
                entity.AddStickyOffset(modifier);
            }
            
            return ActionResultFinished.Simple;
            
        }
    }
}
