/*
 * Removes gold from the collected-gold counter with a spending animation from a board square. It
 * only acts in a full game context; in any other context nothing happens.
 */
using System;
using System.Collections.Generic;
using Base.Board;
using Base.Utils;
using CardStuff.Base.Action;
using Godot;

namespace Action {
    public class LoseGoldAction : SimpleAction {
        readonly int amount;
        readonly BoardLocation boardLocation;

        public LoseGoldAction(int amount, BoardLocation? boardLocation) {
            this.amount = amount;
            // A null location falls back to a fixed board square.
            this.boardLocation = boardLocation ?? BoardLocation.CreateUnsafe(6, 2);
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var c = context.GameOrSimContext;
            if (c is GameContext gc) {
                int finalGold = Math.Max(0, gc.collectedGold.value - amount);
                // delt is the gold actually removed: with 5 gold and amount 8, finalGold is 0,
                // dealtGold is 3 and delt is 5.
                int dealtGold = finalGold - (gc.collectedGold.value - amount);
                int delt = amount - dealtGold;
                if (delt > 0) {
                    // The callback lowers the counter by one per call, floored at zero, and the
                    // counter is then set to finalGold when the iterator resumes.
                    yield return new CardStuff.Action.AnimateSpendEmeraldsAction(delt, ScreenPositionUtils.CalculateBoardPositionScreen(boardLocation),(i) => {
                        gc.ReplaceCollectedGold(Math.Max(0, gc.collectedGold.value - 1));
                    });
                    gc.ReplaceCollectedGold(finalGold);
                }
            }
        }
    }
}
