using System;
using System.Collections.Generic;
using CardStuff.Action;
using Action;

namespace Core.Action {

public class DecreaseMaxHealthTargetAction : SimpleAction {

    readonly EntityID targetID;
    readonly int amount;

    public DecreaseMaxHealthTargetAction(EntityID targetID, int amount) {
        this.targetID = targetID;
        this.amount = amount;

    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
        IGameOrSimEntity target = context.GameOrSimContext._GetEntityWithID(targetID);

        if (target == null) {
            yield break;
        }

        // use this to display health change animation, as amount might be > 0 while no health change happens
        yield return new TriggerAnimationAction(((IIDEntity)target).iD.value, new AnimationTrigger("debuff"));
        yield return new TriggerSoundAction("debuff");

        if (!target.hasHealth) {
            yield break;
        }

        int previousMaxHealth = target.health.max;
        int currentHealth = target.health.value;

        // Max health never drops below 1. Current health is clamped to the new max.
        int newMaxHealth = Math.Max(1, previousMaxHealth - amount);

        target.ReplaceHealth(Math.Min(currentHealth, newMaxHealth), newMaxHealth);

        // This is the max actually lost. Example: max 3 minus 5 becomes 1, so the damage shown is
        // 2.
        int effectiveDamage = Math.Max(0, -(newMaxHealth - previousMaxHealth));
        // Damage number rendering is handled by CardAndLocationEntitiesBoardDisplay in a different way to avoid racing with health component changes.
        if (effectiveDamage > 0) {
            yield return new TriggerAnimationAction(((IIDEntity)target).iD.value, new AnimationTrigger("damageNumber", new Dictionary<string, object>() { { "amount", effectiveDamage } }));
        }
    }

}

}
