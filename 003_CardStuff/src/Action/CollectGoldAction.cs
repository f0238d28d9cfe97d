/*
 * Awards gold as a series of yielded sub-actions, unless any CannotGainGoldDebuff buff is active.
 * It first yields a sound and an emerald animation from the source position. Then it adds the
 * amount to the collected-gold counter and to the running stats for the dungeon run.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Godot;

namespace Action
{
    public class CollectGoldAction : SimpleAction
    {
        private readonly int amount;
        private readonly Vector2 sourcePosition;

        public CollectGoldAction(int amount, Vector2 sourcePosition)
        {
            this.amount = amount;
            this.sourcePosition = sourcePosition;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // Any active debuff of this type cancels the whole collection, so there is no sound,
            // no animation and no stats change.
            if (context.GameOrSimContext.FilterBuffs<CannotGainGoldDebuff>().Any())
            {
                yield break;
            }
            
            
            yield return new TriggerSoundAction("treasureCollect");
            yield return new AnimateEmeraldsCollectionAction(amount, sourcePosition);

            IGameOrSimEntity goldEntity = context.GameOrSimContext.CollectedGoldEntity;
            goldEntity.ReplaceCollectedGold(goldEntity.collectedGold.value + amount);
            context.GameOrSimContext.UpdateDungeonRunStats(old => old.AddRunningCollectedGold(amount));
        }
    }
}
