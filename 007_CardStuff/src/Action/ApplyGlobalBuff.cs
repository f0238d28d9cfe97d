/*
 * Action that appends one buff to the global buffs entity and finishes at once, storing a new
 * array rather than editing the old one.
 */
using System.Linq;

namespace Action
{
    /// <summary>
    /// Adds an <see cref="IBuff"/> that will be active
    /// </summary>
    public class ApplyGlobalBuff : IActionData
    {
        private readonly IBuff buff;

        public ApplyGlobalBuff(IBuff buff)
        {
            this.buff = buff;
        }

        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            var globalBuffs = context.GameOrSimContext.GlobalBuffsEntity;

            // The same buff added twice is kept twice; nothing removes duplicates.
            globalBuffs.ReplaceGlobalBuffs(
                globalBuffs.globalBuffs.Buffs.Append(this.buff)
                    .ToArray());

            return ActionResultFinished.Simple;
        }
    }
}
