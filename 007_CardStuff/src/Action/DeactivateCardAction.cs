/*
 * Clears a card's active state by removing its card-active component when present. A missing
 * entity, or one already inactive, is left as is, so repeating the action has no further effect.
 */
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class DeactivateCardAction : IActionData
    {
        readonly EntityID entityID;

        public DeactivateCardAction(EntityID entityID) {
            this.entityID = entityID;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload) {
            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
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
