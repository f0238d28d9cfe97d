/*
 * Removes the channelling component from an entity if it has one. Unlike setting channelling to 0,
 * this leaves no component at all, and a missing entity or component is a no-op.
 */
using System.Collections.Generic;
using Base.Board;
using CardStuff.Base.Action;

namespace Action {
    public class RemoveChannelingAction : SimpleAction
    {
        readonly EntityID entityID;

        public RemoveChannelingAction(EntityID entityID) {
            this.entityID = entityID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity == null) {
                yield break;
            }

            if (entity.hasChannelling) {
                entity.RemoveChannelling();
            }
        }
    }
}
