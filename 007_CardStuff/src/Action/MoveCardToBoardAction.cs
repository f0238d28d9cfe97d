/*
 * Places a card onto a board location and animates it flying there over 25 ticks with a move
 * sound. It can optionally flip the card face up first. For game entities, it can optionally keep
 * playing an endless animation at the destination once the flight is queued.
 */
using System.Collections.Generic;
using Base.Board;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Godot;

namespace Action;

public class MoveCardToBoardAction : SimpleAction
{
    private readonly EntityID entityID;
    private readonly BoardLocation boardLocation;
    private readonly bool preFlipped;
    private readonly bool keepCardHovering;

    public MoveCardToBoardAction(EntityID entityID, BoardLocation boardLocation, bool preFlipped = false, bool keepCardHovering = false)
    {
        this.entityID = entityID;
        this.boardLocation = boardLocation;
        this.preFlipped = preFlipped;
        this.keepCardHovering = keepCardHovering;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        var entity = context.GameOrSimContext._GetEntityWithID(entityID);
        // Flipping happens before rotationY is computed, so a pre-flipped card arrives at rotation
        // 0.
        if (preFlipped)
        {
            entity.isCardFlipped = true;
        }

        var rotationY = entity.isCardFlipped ? 0 : (float)Mathf.Pi;
        yield return new TriggerSoundAction("cardMove");
        // The board state changes right after the sound is yielded and before the visual move, so
        // the card already counts as on the board while it animates.
        CardUtils.MoveCardToBoard(entity, context.GameOrSimContext, boardLocation);
        
        var targetState = new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(boardLocation),
            rotationY, 0, 1);
        yield return new VisualOnlyMoveCardAction(entityID, targetState,
            new FixedInterpolation(25, EasingFunction.EaseInQuad), CardMoveComponent.MoveName.Draw);

        // Applies only to game entities, not simulations. It starts an endless animation pinned at
        // the target state, using the current in-game tick as its start.
        if (entity is GameEntity ge && keepCardHovering)
        {
            AnimationUtils.StartAnimation(ge, targetState, targetState, new InfiniteInterpolation(), CardMoveComponent.MoveName.Draw, (int)context.GameOrSimContext.IngameTick);
        }
    }
}
