/*
 * Raises a target's attack modifier by an amount and plays an upgrade animation and a sound.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Action;
using Core.Card;
using Core.Utils;

namespace Core.Action
{
    public class IncreaseAttackAction : SimpleAction
    {
        public readonly EntityID targetID;
        private readonly int amount;
        /// <summary>
        /// Only picks the sound (hero or enemy upgrade). It does not change the sign of the amount.
        /// </summary>
        private readonly bool positive;

        public IncreaseAttackAction(EntityID targetID, int amount, bool positive = true)
        {
            this.targetID = targetID;
            this.amount = amount;
            this.positive = positive;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            if (target == null || !target.hasID) yield break;
            if (target.isEnemy)
            {
                // An enemy with no attack value, or with attack at or below zero, is left
                // unchanged.
                if (!target.hasAttackValue || target.attackValue.value <= 0) yield break;
            }

            yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("upgrade"));

            if (positive)
            {
                yield return new TriggerSoundAction(new SoundTrigger("heroUpgrade"));
            }
            else
            {
                yield return new TriggerSoundAction(new SoundTrigger("enemyUpgrade"));
            }

            // The amount is passed as given, so a negative amount lowers the modifier.
            yield return new ModifyAttackValueModifierAction(target.iD.value, amount);
        }
    }
}
