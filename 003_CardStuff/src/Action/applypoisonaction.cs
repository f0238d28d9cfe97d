/*
 * Adds poison to an enemy or the hero, stacking on any poison it already has. The amount added is
 * the requested duration plus the summed modifiers of every EverlastingPoisonBuff, floored at 0.
 * Entities that are neither enemy nor hero are left alone.
 */
using System.Linq;
using Action;
using Base.Card;
using CardStuff;
using CardStuff.Card;
using Core.Card;
using Core.Service;
using Entitas;

namespace Action {
    public class ApplyPoisonAction : IActionData {
        private readonly EntityID entityID;
        private readonly int poisonDuration;

        public ApplyPoisonAction(EntityID entityID, int poisonDuration) {
            this.entityID = entityID;
            this.poisonDuration = poisonDuration;
        }

        public IActionResult Act(ActionExecutionContext context, object payload) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }

            if (!entity.isEnemy && !entity.isHero) {
                return ActionResultFinished.Simple;
            }

            var had = 0;
            if (entity.hasPoison) {
                had = entity.poison.value;
            }

            var infinities = context.GameOrSimContext.FilterBuffs<EverlastingPoisonBuff>().Sum(b => b.Modifier);
            // For example, an entity with 2 poison, a duration of 3 and buff modifiers summing to
            // 1 ends with 2 + 4 = 6. A negative total adds 0, so this never lowers existing
            // poison.
            var thisApplication = System.Math.Max(0, poisonDuration + infinities);
            var newPoison = had + thisApplication;
            // The component is written even when the result is 0.
            entity.ReplacePoison(newPoison);
            return ActionResultFinished.Simple;
        }
    }
}
