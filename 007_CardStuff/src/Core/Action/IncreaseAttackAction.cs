/*
 * Raises a target's attack modifier by amount, with an upgrade animation and a sound chosen by the
 * positive flag.
 */
using System;
using System.Collections.Generic;
using CardStuff.Action;
using Action;

namespace Core.Action {


public class IncreaseAttackAction : SimpleAction {

    public readonly EntityID targetID;

    readonly int amount;

    readonly bool positive;

    public IncreaseAttackAction(EntityID targetID, int amount, bool positive) {
        this.targetID = targetID;
        this.amount = amount;
        this.positive = positive;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context) {

        IGameOrSimEntity target = context.GameOrSimContext._GetEntityWithID(targetID);

        if (target == null || !target.hasID) {
            yield break;
        }

        // An enemy with no base attack, or a base attack of zero or below, is not upgraded; other
        // entities are upgraded whatever their attack.
        if (target.isEnemy) {
            if (!target.hasAttackValue || target.attackValue.value <= 0) {
                yield break;
            }
        }

        yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("upgrade"));
        // The positive flag picks the hero upgrade sound, otherwise the enemy upgrade sound; the
        // modifier change is the same either way.
        if (positive) {
            yield return new TriggerSoundAction(new SoundTrigger("heroUpgrade"));
        } else {
            yield return new TriggerSoundAction(new SoundTrigger("enemyUpgrade"));
        }


        yield return new ModifyAttackValueModifierAction(target.iD.value, amount);

    }

}


}
