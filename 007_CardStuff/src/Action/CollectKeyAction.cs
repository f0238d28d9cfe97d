/*
 * Adds keys, one by default, to the collected-keys counter and records the same amount in the
 * dungeon run statistics, finishing immediately without follow-up actions.
 */
using Base.Board;
using CardStuff.Base.Action;
using Godot;

namespace Action {
    public class CollectKeyAction : IActionData
    {
        readonly int amount;

        public CollectKeyAction(int amount=1) {
            this.amount = amount;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload) {
            var keysEntity = context.GameOrSimContext.CollectedKeysEntity;
            keysEntity.ReplaceCollectedKeys(keysEntity.collectedKeys.value + amount);
            context.GameOrSimContext.UpdateDungeonRunStats(old => old.AddRunningCollectedKeys(amount));
            return ActionResultFinished.Simple;
        }
    }
}
