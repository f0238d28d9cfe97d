/*
 * Two actions change maximum health. The increase raises current and maximum health by the same
 * amount. The decrease lowers the maximum with a floor of 1, caps current health at the new
 * maximum, and shows the lost maximum as a damage number. Both write the Health component directly
 * rather than yielding a health action.
 */
using System;
using System.Collections.Generic;
using Action;
using CardStuff.Action;
using Core.Card;
using Core.Utils;
using static CardStuff.Card.CardRepository;

namespace Core.Action
{
    public class IncreaseMaxHealthTargetAction : SimpleAction
    {
        private readonly EntityID targetID;
        private readonly int amount;

        public IncreaseMaxHealthTargetAction(EntityID targetID, int amount)
        {
            this.targetID = targetID;
            this.amount = amount;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            if (target == null) yield break;

            if (target.isHero)
            {
                // The stat is recorded before the Health check, so it also counts for a hero
                // without Health.
                context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update("maxHPIncreased", amount));
            }

            // The animation and sound are yielded even if the target then turns out to have no
            // Health.
            yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("heal"));
            yield return new TriggerSoundAction("heroHeal");
            if (!target.hasHealth) yield break;
            int max = target.health.max;
            int value = target.health.value;
            // Example: 6/10 with amount 3 becomes 9/13.
            target.ReplaceHealth(value + amount, max + amount);
        }
    }

    public class DecreaseMaxHealthTargetAction : SimpleAction
    {
        private readonly EntityID targetID;
        private readonly int amount;

        public DecreaseMaxHealthTargetAction(EntityID targetID, int amount)
        {
            this.targetID = targetID;
            this.amount = amount;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            if (target == null) yield break;

            //don't update stats, there's no need

            yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("debuff"));
            yield return new TriggerSoundAction("debuff");
            if (!target.hasHealth) yield break;
            int max = target.health.max;
            int value = target.health.value;

            // Example: 8/10 with amount 4 becomes 6/6. With amount 12, the maximum floors at 1,
            // giving 1/1.
            target.ReplaceHealth(Math.Min(value, Math.Max(1, max - amount)), Math.Max(1, max - amount));

            var newMax = Math.Max(1, max - amount);

            // drain is max minus newMax, i.e. the drop in maximum. For 8/10 with amount 4 it is 4,
            // even though current health only fell by 2.
            var drain = Math.Max(0, -(newMax - max));

            if (drain > 0)
            {
                yield return new TriggerAnimationAction(
                    target.iD.value,
                    new AnimationTrigger(
                        "damageNumber", 
                        new Dictionary<string, object>
                        {
                            {"amount", drain},
                        }));
            }
        }
    }
}
