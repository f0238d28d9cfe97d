/*
 * Overwrites the hero-room state component of the entity with the given ID. A missing entity is
 * skipped, the entity's type is not checked, and the action finishes immediately.
 */
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class ModifyHeroRoomStateAction : IActionData
    {
        readonly EntityID entityID;
        readonly HeroRoomState state;

        public ModifyHeroRoomStateAction(EntityID entityID, HeroRoomState state) {
            this.entityID = entityID;
            this.state = state;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload) {
            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }

            entity.ReplaceHeroRoomState(state);
            return ActionResultFinished.Simple;
        }
    }
}
