/*
 * Lowers a target's attack modifier by amount, after yielding the debuff animation and sound.
 */
using System;
using System.Collections.Generic;
using CardStuff.Action;
using Action;

namespace Core.Action {


public class DisarmAction : SimpleAction {

    public readonly EntityID targetID;

    readonly int amount;

    public DisarmAction(EntityID targetID, int amount) {
        this.targetID = targetID;
        this.amount = amount;

    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context) {

        IGameOrSimEntity target = context.GameOrSimContext._GetEntityWithID(targetID);

        // A target without a final attack value is skipped entirely, so no animation or sound
        // plays.
        if (target == null || !target.hasID || !target.hasFinalAttackValue) {
            yield break;
        }

        // An enemy whose base attack is missing or already zero or below is left alone;
        // non-enemies are disarmed whatever their attack.
        if (target.isEnemy) {
            if (!target.hasAttackValue || target.attackValue.value <= 0) {
                yield break;
            }
        }

        yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("debuff"));
        yield return new TriggerSoundAction("debuff");

        yield return new ModifyAttackValueModifierAction(target.iD.value, -amount);

    }

}

}
