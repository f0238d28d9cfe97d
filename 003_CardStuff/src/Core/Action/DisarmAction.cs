/*
 * Lowers a target's attack modifier by a fixed amount and plays a debuff animation and sound
 * first.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Action;
using Core.Card;
using Core.Utils;

namespace Core.Action
{
    public class DisarmAction : SimpleAction
    {
        public readonly EntityID targetID;
        private readonly int amount;

        public DisarmAction(EntityID targetID, int amount)
        {
            this.targetID = targetID;
            this.amount = amount;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            // The target must have a final attack value, whether or not it is an enemy.
            if (target == null || !target.hasID || !target.hasFinalAttackValue) yield break;
            if (target.isEnemy)
            {
                // An enemy without attack, or with attack at or below zero, is skipped. A
                // non-enemy goes ahead even at zero.
                if (!target.hasAttackValue || target.attackValue.value <= 0) yield break;
            }

            yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("debuff"));
            yield return new TriggerSoundAction("debuff");
            // The amount is negated here, so a positive amount lowers the modifier.
            yield return new ModifyAttackValueModifierAction(target.iD.value, -this.amount);
        }
    }
}
