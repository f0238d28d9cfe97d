/*
 * Sets or adjusts an entity's stealth, treating a missing component as 0 in relative mode. Stealth
 * is removed entirely when the result is zero or below.
 */
using System.Collections.Generic;
using Base.Board;
using CardStuff.Base.Action;
using Core.Action;

namespace Action {
    public class ModifyStealthAction : SimpleAction
    {
        readonly EntityID entityID;
        readonly int value;
        readonly bool absolute;

        public ModifyStealthAction(EntityID entityID, int value, bool absolute) {
            this.entityID = entityID;
            this.value = value;
            this.absolute = absolute;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                yield break;
            }

            int targetStealth;
            if (absolute) {
                targetStealth = value;
            } else {
                int currentValue = entity.hasStealth ? entity.stealth.value : 0;
                targetStealth = currentValue + value;
            }

            // The exit animation and placeholder fire only if stealth was actually present:
            // stealth 1 with value -1 gives 0 and exits, while an entity without stealth given -2
            // yields nothing.
            if (targetStealth <= 0) {
                if (entity.hasStealth) {
                    entity.RemoveStealth();
                    yield return new CardStuff.Action.TriggerAnimationAction(entity.iD.value, new AnimationTrigger("exitStealth"));
                    yield return new ExitStealthPlaceholderAction();
                }
                yield break;
            }

            // Any positive result is stored as is.
            entity.ReplaceStealth(targetStealth);
        }
    }
}
