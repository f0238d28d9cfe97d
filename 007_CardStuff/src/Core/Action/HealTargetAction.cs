/*
 * Heals a target by up to amount, capped at its max health, and passes any excess on as overheal
 * through a placeholder action. When the target is a hero and a PreventHeroHealingBuff is active,
 * it yields the buff card's activation, a fizzle and a deactivation instead of healing.
 */
using System;
using System.Collections.Generic;
using Godot;
using CardStuff.Card;
using CardStuff.Action;
using Base.Utils;
using System.Linq;
using Action;

namespace Core.Action {

public class HealTargetAction : SimpleAction {

    readonly EntityID targetID;
    readonly int amount;
    readonly bool animationEvenWhenAtFullHP;

    public HealTargetAction(EntityID targetID, int amount, bool animationEvenWhenAtFullHP) {
        this.targetID = targetID;
        this.amount = amount;
        this.animationEvenWhenAtFullHP = animationEvenWhenAtFullHP;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
        IGameOrSimEntity target = context.GameOrSimContext._GetEntityWithID(targetID);

        if (target == null) {
            yield break;
        }

        if (!target.hasHealth) {
            yield break;
        }

        // Only the first matching buff is shown as the source, and the whole heal is cancelled
        // before any stats are recorded.
        if (target.isHero && context.GameOrSimContext.FilterBuffs<PreventHeroHealingBuff>().Any()) {
            var buff = context.GameOrSimContext.FilterBuffs<PreventHeroHealingBuff>().First();

            yield return new ActivateCardAction(buff.Source, true);

            yield return new FizzleAction(this.targetID);

            yield return new DeactivateCardAction(buff.Source);

            yield break;
        }

        if (target.isHero) {
            // Run stats record the requested amount, not the capped one, and are updated even when
            // the hero is already at full health.
            context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update("hpHealed", amount));
        }

        // Example: health 8 of max 10 with amount 5 gives proposedHealth 10, finalHealAmount 2 and
        // overhealAmount 3.
        int proposedHealth = Math.Min(target.health.max, target.health.value + amount);

        int finalHealAmount = proposedHealth - target.health.value;

        int overhealAmount = Math.Max(0, amount - finalHealAmount);

        // At full health nothing follows, not even the overheal placeholder, unless
        // animationEvenWhenAtFullHP is set.
        if (target.health.value >= target.health.max && !animationEvenWhenAtFullHP) {
            yield break;
        }

        if (finalHealAmount > 0 || animationEvenWhenAtFullHP) {
            yield return new TriggerAnimationAction(targetID, new AnimationTrigger("heal"));
            yield return new TriggerSoundAction("heroHeal");
        }

        // only bother if there's really health to heal
        // not adding as an if on the else 'cause fully healed Lola has 
        // temporary HP
        if (finalHealAmount > 0) {
            yield return new ModifyHealthAction(this.targetID, finalHealAmount, false, null);
        }

        if (overhealAmount > 0) {
            yield return new OverhealPlaceholderAction(this.targetID, overhealAmount);
        }
    }
}

}
