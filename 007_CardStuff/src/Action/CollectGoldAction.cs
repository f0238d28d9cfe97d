/*
 * Grants gold: plays the collect sound and the emerald animation from the given screen position,
 * then raises the collected-gold counter and the run's running gold stat by the same amount.
 */
using System.Collections.Generic;
using System.Linq;
using CardStuff.Base.Action;
using CardStuff.Card;
using Godot;

namespace Action {
    public class CollectGoldAction : SimpleAction {
        readonly int amount;
        readonly Vector2 sourcePosition;

        public CollectGoldAction(int amount, Vector2 sourcePosition) {
            this.amount = amount;
            this.sourcePosition = sourcePosition;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            // Any active cannot-gain-gold debuff cancels the whole action, including the sound and
            // animation.
            if (context.GameOrSimContext.FilterBuffs<CannotGainGoldDebuff>().Any()) {
                yield break;
            }
            yield return new CardStuff.Action.TriggerSoundAction("treasureCollect");
            yield return new CardStuff.Action.AnimateEmeraldsCollectionAction(amount, sourcePosition);
            var emeraldsEntity = context.GameOrSimContext.CollectedGoldEntity;
            emeraldsEntity.ReplaceCollectedGold(emeraldsEntity.collectedGold.value + amount);
            context.GameOrSimContext.UpdateDungeonRunStats(old => old.AddRunningCollectedGold(amount));
        }
    }
}
