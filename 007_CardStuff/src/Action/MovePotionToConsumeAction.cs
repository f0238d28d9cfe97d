/*
 * Animates a potion card on the board moving into a target cell. This is purely visual and leaves
 * board state unchanged. The card rises from the cell south of the target: it eases there, holds
 * there, then eases into the target.
 */
using System.Collections.Generic;
using Base.Board;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Godot;

namespace Action;

public class MovePotionToConsumeAction : SimpleAction
{
    public readonly EntityID entityID;
    private readonly BoardLocation targetLocation;

    public MovePotionToConsumeAction(EntityID entityID, BoardLocation targetLocation)
    {
        this.entityID = entityID;
        this.targetLocation = targetLocation;
    }
    
    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        var entity = context.GameOrSimContext._GetEntityWithID(entityID);
        // Potions off the board produce nothing. Simulation entities pass this check but get no
        // animation below.
        if (entity == null || !entity.hasBoardLocation)
            yield break;

        if (entity is GameEntity ge)
        {
            // The approach starts one cell south of the target, so the card enters from below.
            var intermediateBoardLocation = targetLocation + BoardDirection.South;
            var intermediateState = new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(intermediateBoardLocation),
                0, (float)Mathf.Pi, 1);
            var targetState = new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(targetLocation),
                0, (float)Mathf.Pi, 1);
            yield return new VisualOnlyMoveCardAction(entityID, intermediateState,
                new FixedInterpolation(Mathf.FloorToInt(15), EasingFunction.EaseInOutQuad), CardMoveComponent.MoveName.MoveOffBoard);
            
            // Holds the card at the intermediate state with an endless animation, so it stays put
            // during the one-tick delay before the final move.
            AnimationUtils.StartAnimation(ge, intermediateState, intermediateState, new InfiniteInterpolation(), CardMoveComponent.MoveName.MoveOffBoard, (int)context.GameOrSimContext.IngameTick);
            yield return new DelayAction(1);
            // The final move passes intermediateState as its starting point, so the last 10-tick
            // leg begins exactly where the held animation sits.
            yield return new VisualOnlyMoveCardAction(entityID, targetState,
                new FixedInterpolation(Mathf.FloorToInt(10), EasingFunction.EaseInQuad), CardMoveComponent.MoveName.MoveOffBoard, intermediateState);
        }
    }
}
