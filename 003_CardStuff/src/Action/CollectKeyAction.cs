/*
 * Two single-step actions adjust the key counter on the context's CollectedKeysEntity. Collecting
 * adds an amount, one by default, and also records it in the run statistics. Spending subtracts
 * exactly one and leaves the statistics alone.
 */
using Action;
using Base.Utils;

namespace Action
{
    public class CollectKeyAction : IActionData
    {
        private readonly int amount;

        public CollectKeyAction(int amount = 1)
        {
            this.amount = amount;
        }
        
        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            IGameOrSimEntity keysEntity = context.GameOrSimContext.CollectedKeysEntity;
            keysEntity.ReplaceCollectedKeys(keysEntity.collectedKeys.value + amount);
            context.GameOrSimContext.UpdateDungeonRunStats(old => old.AddRunningCollectedKeys(amount));
            return ActionResultFinished.Simple;
        }
    }

    public class SpendKeyAction : IActionData
    {
        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            IGameOrSimEntity keysEntity = context.GameOrSimContext.CollectedKeysEntity;
            // Nothing here checks the count first, so spending with zero keys stores -1.
            keysEntity.ReplaceCollectedKeys(keysEntity.collectedKeys.value - 1);

            return ActionResultFinished.Simple;
        }
    }
}
