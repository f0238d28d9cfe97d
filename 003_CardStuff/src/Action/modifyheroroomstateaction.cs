/*
 * Sets the hero-room-state component of the given entity to a fixed state, replacing any earlier
 * one. A missing entity is a no-op. No check is made that the entity is a hero.
 */
using Core.Action;
using Entitas;

namespace Action {
    public class ModifyHeroRoomStateAction : IActionData {
        private readonly EntityID entityID;
        private readonly HeroRoomState state;

        public ModifyHeroRoomStateAction(EntityID entityID, HeroRoomState state) {
            this.entityID = entityID;
            this.state = state;
        }

        public IActionResult Act(ActionExecutionContext context, object payload) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) return ActionResultFinished.Simple;
            entity.ReplaceHeroRoomState(state);
            return ActionResultFinished.Simple;
        }
    }
}
