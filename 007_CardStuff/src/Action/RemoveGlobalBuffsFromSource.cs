/*
 * Action that removes from the global buffs entity every buff whose source matches the given
 * entity ID, then finishes at once. It pairs with the append in the buff-adding action.
 */
using System.Linq;

namespace Action
{
    /// <summary>
    /// Removes all active <see cref="IBuff"/>s from a given <see cref="EntityID"/>.
    /// </summary>
    public class RemoveGlobalBuffsFromSource : IActionData
    {
        private readonly EntityID buffSource;

        public RemoveGlobalBuffsFromSource(EntityID buffSource)
        {
            this.buffSource = buffSource;
        }

        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            var globalBuffs = context.GameOrSimContext.GlobalBuffsEntity;

            // When no buff matches, the same buffs are stored again as a new array; matching uses
            // EntityID's != comparison.
            globalBuffs.ReplaceGlobalBuffs(
                globalBuffs.globalBuffs.Buffs.Where(b => b.Source != this.buffSource)
                    .ToArray());

            return ActionResultFinished.Simple;
        }
    }
}
