/*
 * Animates a short nudge of a board card in a direction, but only on the real game context. The
 * card moves a fifth of a card width toward the direction over 6 ticks, then eases back over 8
 * ticks, and the action waits for each leg to finish. In a simulation, or for a missing or
 * off-board target, nothing is yielded.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Utils;
using CardStuff.Utils;
using Godot;

namespace Core.Action
{
    public class SmallBopAction : SimpleAction
    {
        private readonly EntityID targetID;
        private readonly BoardDirection direction;

        public SmallBopAction(EntityID targetID, BoardDirection direction)
        {
            this.targetID = targetID;
            this.direction = direction;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var gameContext = context.GameOrSimContext as GameContext;
            if (gameContext != null)
            {
                var target = gameContext.GetEntityWithID(targetID);
                if (target == null || !target.hasBoardLocation)
                {
                    yield break;
                }

                var startPos = ScreenPositionUtils.CalculateBoardPositionScreen(target.boardLocation.location);

                var startState = new MoveState(startPos, 0, 0, 1);
                // The offset is the direction's unit vector times the card's screen width divided
                // by 5. For a card 100 pixels wide pushed right, that is 20 pixels.
                var midState = new MoveState(startPos + direction.ToUnitVector() * Invariants.CardSizeScreen.x / 5f, 0,
                    0,
                    1);

                // Both legs use the slot's computed screen position rather than wherever the card
                // is currently drawn.
                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(target, startState, midState,
                    new FixedInterpolation(6, EasingFunction.EaseInCubic), CardMoveComponent.MoveName.Reposition,
                    (int) context.GameOrSimContext.IngameTick);
                // The start tick for the return leg is read again once the first leg has finished.
                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(target, midState, startState,
                    new FixedInterpolation(8, EasingFunction.EaseInOutCubic), CardMoveComponent.MoveName.Reposition,
                    (int) context.GameOrSimContext.IngameTick);
            }
        }
    }
}
