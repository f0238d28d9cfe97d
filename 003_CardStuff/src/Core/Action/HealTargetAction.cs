/*
 * Heals an entity up to its maximum health and reports any excess as overheal. While a
 * PreventHeroHealingBuff exists, a heal aimed at the hero is replaced by a fizzle from that buff's
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using CardStuff.Action;
using CardStuff.Card;
using Core.Card;
using Core.Utils;

namespace Core.Action
{
    public class HealTargetAction : SimpleAction
    {
        private readonly EntityID targetID;
        private readonly int amount;
        private readonly bool animationEvenWhenAtFullHP;

        public HealTargetAction(EntityID targetID, int amount, bool animationEvenWhenAtFullHP)
        {
            this.targetID = targetID;
            this.amount = amount;
            this.animationEvenWhenAtFullHP = animationEvenWhenAtFullHP;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var e = context.GameOrSimContext._GetEntityWithID(targetID);
            if (e == null) yield break;

            if (!e.hasHealth)
            {
                yield break;
            }

            // FilterBuffs is queried twice, and the first match's source is activated, shown
            // fizzling, and then deactivated. No health or stats change.
            if (e.isHero &&
                context.GameOrSimContext.FilterBuffs<PreventHeroHealingBuff>().Any())
            {
                var buff = context.GameOrSimContext.FilterBuffs<PreventHeroHealingBuff>().First();
                yield return new ActivateCardAction(buff.Source, true);
                yield return new FizzleAction(targetID);
                yield return new DeactivateCardAction(buff.Source);
                yield break;
            }

            if (e.isHero)
            {
                // The stat records the requested amount before clamping, so it counts even when
                // the hero is already at full HP.
                context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update("hpHealed", amount));
            }

            // Example: health 8/10 and amount 5 give newHealth 10, finalHealAmount 2 and
            // overhealAmount 3.
            int newHealth = Math.Min(e.health.max, e.health.value + amount);
            int finalHealAmount = newHealth - e.health.value;
            int overhealAmount = Math.Max(0, amount - finalHealAmount);

            // At full HP without the flag, Act returns before any overheal is reported.
            if (e.health.value >= e.health.max && !animationEvenWhenAtFullHP)
            {
                yield break;
            }

            if (finalHealAmount > 0 || animationEvenWhenAtFullHP)
            {
                yield return new TriggerAnimationAction(
                    targetID,
                    new AnimationTrigger("heal"));
                yield return new TriggerSoundAction("heroHeal");
            }

            // When the flag lets a full-HP target through, finalHealAmount is 0 and the whole
            // amount becomes overheal.
            if (finalHealAmount > 0)
            {
                yield return new ModifyHealthAction(
                    this.targetID,
                    finalHealAmount,
                    false);
            }

            if (overhealAmount > 0)
            {
                yield return new OverhealPlaceholderAction(targetID, overhealAmount);
            }
        }
    }
}
