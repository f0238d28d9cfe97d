/*
 * Moves a card that is already on the board to another board location. It plays a sound chosen by
 * the move reason and the card's kind, then updates the board state and queues screen animations.
 * For a teleport or a swap it ends with a follow-up placeholder. The card's previous location is
 * read before the state change, because the teleport animation and the teleport placeholder both
 * need it.
 */
using System.Collections.Generic;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Entitas;
using Godot;

namespace Action;

public class MoveCardOnBoardAction : SimpleAction
{
    public readonly EntityID entityID;
    private readonly BoardLocation boardLocation;
    public readonly MoveReason moveReason;

    public MoveCardOnBoardAction(EntityID entityID, BoardLocation boardLocation, MoveReason moveReason)
    {
        this.entityID = entityID;
        this.boardLocation = boardLocation;
        this.moveReason = moveReason;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        var entity = context.GameOrSimContext._GetEntityWithID(entityID);
        // Only cards currently on the board are handled; anything else yields nothing.
        if (entity == null || !entity.hasBoardLocation)
            yield break;

        // A flipped card animates with rotation 0 and an unflipped one with pi, so the move keeps
        // the card's current facing.
        var rotationY = entity.isCardFlipped ? 0 : (float)Mathf.Pi;
        // Scales the regular move duration. At 1 the move takes floor(15 * 1) = 15 ticks.
        var dist = 1;
        
        // Sound priority: teleport first, then hero, enemy, and NPC. Heroes and NPCs share the
        // walk sound, and any other card moves silently.
        if (moveReason == MoveReason.Teleport)
        {
            yield return new TriggerSoundAction("teleport");
        }
        else if (entity.isHero)
        {
            yield return new TriggerSoundAction("heroWalk");
        }
        else if (entity.isEnemy)
        {
            yield return new TriggerSoundAction("enemyWalk");
        }
        else if (CardUtils.GetCardType(entity) == CardType.NPC)
        {
            yield return new TriggerSoundAction("heroWalk");
        }

        // Must be read before MoveCardToBoard replaces the location.
        var previousBoardLocation = entity.boardLocation.location;
        CardUtils.MoveCardToBoard(entity, context.GameOrSimContext, boardLocation);
        // A teleport runs three steps. The fourth MoveState value eases to 0 at the old spot over
        // 15 ticks, the card jumps instantly to the new spot, and the value then eases back to 1
        // over 15 ticks.
        if (moveReason == MoveReason.Teleport)
        {
            yield return new VisualOnlyMoveCardAction(entityID,
                new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(previousBoardLocation),
                    rotationY, 0, 0),
                new FixedInterpolation(15, EasingFunction.EaseOutCubic), CardMoveComponent.MoveName.Teleport);
            yield return new VisualOnlyMoveCardAction(entityID,
                new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(boardLocation),
                    rotationY, 0, 0),
                new InstantInterpolation(), CardMoveComponent.MoveName.Teleport);
            yield return new VisualOnlyMoveCardAction(entityID,
                new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(boardLocation),
                    rotationY, 0, 1),
                new FixedInterpolation(15, EasingFunction.EaseOutCubic), CardMoveComponent.MoveName.Teleport);
        }
        else
        {
            // Reposition gets its own move name; every other non-teleport reason animates as a
            // plain on-board move.
            var moveName = moveReason == MoveReason.Reposition
                ? CardMoveComponent.MoveName.Reposition
                : CardMoveComponent.MoveName.MoveOnBoard;
            yield return new VisualOnlyMoveCardAction(entityID,
                new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(boardLocation),
                    rotationY, 0, 1),
                new FixedInterpolation(Mathf.FloorToInt(15 * dist), EasingFunction.EaseOutCubic), moveName);
        }

        // Only teleports and swaps get a follow-up placeholder. Other reasons end after the
        // animation.
        if (moveReason == MoveReason.Teleport)
        {
            yield return new AfterTeleportPlaceholderAction(entityID, previousBoardLocation);
        }
        else if (moveReason == MoveReason.Swap)
        {
            yield return new AfterSwapPlacePlaceholderAction(entityID);
        }
    }
}
