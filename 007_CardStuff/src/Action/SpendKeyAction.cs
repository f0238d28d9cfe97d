/*
 * Lowers the collected-keys counter by exactly one. The current count is not checked here, and no
 * run statistic is updated.
 */
using Base.Board;
using CardStuff.Base.Action;
using Godot;

namespace Action {
    public class SpendKeyAction : IActionData
    {
        public IActionResult Act(ActionExecutionContext context, object payload) {
            var keysEntity = context.GameOrSimContext.CollectedKeysEntity;
            keysEntity.ReplaceCollectedKeys(keysEntity.collectedKeys.value - 1);
            return ActionResultFinished.Simple;
        }
    }
}
