/*
 * Raises a target's max health and current health by the same amount, so the gap between them
 * stays the same. Increases for the hero are also added to run stats.
 */
using System;
using System.Collections.Generic;
using CardStuff.Action;
using Action;

namespace Core.Action {


public class IncreaseMaxHealthTargetAction : SimpleAction {

    readonly EntityID targetID;
    readonly int amount;

    public IncreaseMaxHealthTargetAction(EntityID targetID, int amount) {
        this.targetID = targetID;
        this.amount = amount;

    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
        IGameOrSimEntity target = context.GameOrSimContext._GetEntityWithID(targetID);

        if (target == null) {
            yield break;
        }

        // This runs before the hasHealth check, so the stat counts even if no health change
        // follows.
        if (target.isHero) {
            context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update("maxHPIncreased", amount));
        }

        // use this to display health change animation, as amount might be > 0 while no health change happens
        yield return new TriggerAnimationAction(((IIDEntity)target).iD.value, new AnimationTrigger("heal"));
        yield return new TriggerSoundAction("heroHeal");

        if (!target.hasHealth) {
            yield break;
        }

        int proposedMaxHealth = target.health.max;
        int currentHealth = target.health.value;

        // Example: 6 of 10 with amount 3 becomes 9 of 13. Current health is not capped here, and a
        // negative amount is not checked.
        target.ReplaceHealth(currentHealth + amount, proposedMaxHealth + amount);
    }


}

}
