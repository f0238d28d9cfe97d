/*
 * Adds poison turns to a hero or enemy. The new amount stacks onto any poison it already has, and
 * the added amount is adjusted by the summed modifiers of all active everlasting-poison buffs.
 */
using System;
using System.Linq;
using Base.Board;
using CardStuff.Base.Action;
using CardStuff.Card;

namespace Action {
    public class ApplyPoisonAction : IActionData
    {
        readonly EntityID entityID;
        readonly int poisonDuration;

        public ApplyPoisonAction(EntityID entityID, int poisonDuration) {
            this.entityID = entityID;
            this.poisonDuration = poisonDuration;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload) {
            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                return ActionResultFinished.Simple;
            }

            // only apply poison to heroes or enemies
            if (!entity.isEnemy && !entity.isHero) {
                return ActionResultFinished.Simple;
            }

            int oldPoison = 0;

            if (entity.hasPoison) {
                oldPoison = entity.poison.value;
            }

            int bonus = context.GameOrSimContext
                .FilterBuffs<EverlastingPoisonBuff>()
                .Sum(b => b.Modifier);
            // Buffs can push the added amount negative, but it is floored at zero, so existing
            // poison is never reduced here: duration 2 with bonus -5 gives max(0, -3) = 0.
            int adjustedPoisonDuration = Math.Max(0, poisonDuration + bonus);

            int newPoison = oldPoison + adjustedPoisonDuration;
            // This runs even when the total is zero, which leaves a poison component holding 0.
            entity.ReplacePoison(newPoison);
            
            return ActionResultFinished.Simple;
        }
    }
}
