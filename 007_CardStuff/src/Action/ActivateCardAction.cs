/*
 * Marks a card entity active by setting its card-active component, carrying the wiggle flag into
 * it. A missing entity, or one without a card component, is skipped. The action always finishes at
 * once with no follow-up actions.
 */
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class ActivateCardAction : IActionData
    {
        readonly EntityID entityID;
        readonly bool includingWiggle;

        public ActivateCardAction(EntityID entityID, bool includingWiggle=true) {
            this.entityID = entityID;
            this.includingWiggle = includingWiggle;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload) {
            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }

            if (!entity.hasCard) {
                return ActionResultFinished.Simple;
            }

            entity.ReplaceCardActive(includingWiggle);
            return ActionResultFinished.Simple;
        }
    }
}
