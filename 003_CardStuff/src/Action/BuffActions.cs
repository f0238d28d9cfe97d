/*
 * Two single-step actions edit the shared global buff list held on the context's
 * GlobalBuffsEntity. One appends a buff and the other drops every buff whose Source equals a given
 * entity ID. Both build a new array and replace the component instead of changing the existing
 * list.
 */
using System;
using System.Linq;
using Action;
using Base.Utils;
using Core;
using Core.Card;

namespace Action
{
    public class ApplyGlobalBuff : IActionData
    {
        private readonly IBuff buff;

        public ApplyGlobalBuff(IBuff buff)
        {
            this.buff = buff;
        }

        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            IGameOrSimEntity buffsEntity = context.GameOrSimContext.GlobalBuffsEntity;
            buffsEntity.ReplaceGlobalBuffs(buffsEntity.globalBuffs.Buffs.Append(buff).ToArray());
            return ActionResultFinished.Simple;
        }
    }

    public class RemoveGlobalBuffsFromSource : IActionData
    {
        private readonly EntityID buffSource;

        public RemoveGlobalBuffsFromSource(EntityID buffSource)
        {
            this.buffSource = buffSource;
        }

        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            IGameOrSimEntity buffsEntity = context.GameOrSimContext.GlobalBuffsEntity;
            // Buffs from other sources stay in the list; if none match, the list is replaced with
            // an equal copy.
            buffsEntity.ReplaceGlobalBuffs(buffsEntity.globalBuffs.Buffs.Where(b => b.Source != buffSource).ToArray());
            return ActionResultFinished.Simple;
        }
    }
}
