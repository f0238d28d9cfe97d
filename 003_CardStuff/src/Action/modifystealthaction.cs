/*
 * Sets or adjusts an entity's stealth value, where absent counts as 0. A result at or below zero
 * removes stealth and yields the exit animation plus ExitStealthPlaceholderAction, but only if the
 * entity had stealth. Positive results just store the new value.
 */
using System.Collections.Generic;
using CardStuff.Action;
using Core.Action;
using Entitas;

namespace Action {
    public class ModifyStealthAction : SimpleAction {
        private readonly EntityID entityID;
        private readonly int value;
        private readonly bool absolute;

        public ModifyStealthAction(EntityID entityID, int value, bool absolute = false) {
            this.entityID = entityID;
            this.value = value;
            this.absolute = absolute;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null) {
                yield break;
            }

            // For example, stealth 1 with value -1 gives 0, which exits stealth. Absolute 0 on an
            // entity without stealth does nothing and yields no exit placeholder.
            var newStealth = absolute ? value : (entity.hasStealth ? entity.stealth.value : 0) + value;
            if (newStealth <= 0) {
                if (entity.hasStealth) {
                    entity.RemoveStealth();
                    yield return new CardStuff.Action.TriggerAnimationAction(entity.iD.value, new AnimationTrigger("exitStealth", null));
                    yield return new ExitStealthPlaceholderAction();
                }
            }
            else {
                entity.ReplaceStealth(newStealth);
            }
        }
    }
}
