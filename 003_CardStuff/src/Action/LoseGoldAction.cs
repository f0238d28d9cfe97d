/*
 * Removes gold from the player without letting the total drop below zero, and animates the spend
 * from a board location. When no location is given, a fixed default location is used. The action
 * only does anything when the context is the real GameContext; in any other context it yields
 * nothing.
 */
using System;
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;

namespace Action
{
    public class LoseGoldAction : SimpleAction
    {
        private readonly int amount;
        private readonly BoardLocation boardLocation;

        public LoseGoldAction(int amount, BoardLocation? boardLocation = null)
        {
            this.amount = amount;
            this.boardLocation = boardLocation ?? BoardLocation.CreateUnsafe(6, 2);
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            IGameOrSimContext cOriginal = context.GameOrSimContext;
            if (cOriginal is GameContext c)
            {
                int finalGold = Math.Max(0, c.collectedGold.value - amount);
                // realAmount is the part of the amount cut off by the zero floor, so amountSpent
                // is the gold actually removed. With 3 gold and an amount of 5: finalGold is 0,
                // realAmount is 2 and amountSpent is 3.
                int realAmount = finalGold - (c.collectedGold.value - amount);
                int amountSpent = amount - realAmount;

                if (amountSpent > 0)
                {
                    yield return new AnimateSpendEmeraldsAction(amountSpent, ScreenPositionUtils.CalculateBoardPositionScreen(boardLocation), _ => c.ReplaceCollectedGold(Math.Max(0, c.collectedGold.value - 1)));
                    // Setting finalGold after the animation step fixes the end value no matter how
                    // many one-by-one decrements the animation callback made.
                    c.ReplaceCollectedGold(finalGold);
                }
            }
        }
    }
}
