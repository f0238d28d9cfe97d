/*
 * Resolves a card being pushed off the board in a given direction. Immune cards only bop and show
 * an immune animation. Other cards, if on the board, animate falling toward the edge, take fall
 * damage if they have health, and are then asked to leave the board. The damage is yielded before
 * removal, and removal happens only if the card still exists after being hurt.
 */
using System.Collections.Generic;
using Base.Board;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Godot;

namespace Action;

public class OnPushOffBoardAction : SimpleAction
{
    private readonly EntityID id;
    private readonly BoardDirection direction;

    public OnPushOffBoardAction(EntityID id, BoardDirection direction)
    {
        this.id = id;
        this.direction = direction;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        var entity = context.GameOrSimContext._GetEntityWithID(id);
        if (entity == null || !entity.hasCard)
            yield break;

        // Immunity comes either from the card's behavior data or from a falling-immunity
        // component; either one stops the push entirely.
        if (CardRepository.GenerateCardBehaviorFromData(entity.card.data).ImmuneToBeingRemovedFromBoard ||
            entity.hasImmunityToFalling)
        {
            yield return new SmallBopAction(id, direction);
            yield return new TriggerAnimationAction(id, new AnimationTrigger("immune"));
            yield return new DelayAction(30);
            yield break;
        }

        if (entity.hasBoardLocation)
        {
            if (entity is GameEntity ge)
            {
                // Aims halfway between the current cell and the cell beyond it in the push
                // direction, so the card appears to slide toward the edge.
                var fallInterpolationTarget = (ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location + direction) +
                                               ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location)) / 2;
                // The fall ends at the same midpoint with the fourth MoveState value at 0.5. It is
                // then held there with an endless animation.
                var finalMoveState = new MoveState(fallInterpolationTarget, 0, 0, 0.5f);

                yield return new VisualOnlyMoveCardAction(id,
                    new MoveState(fallInterpolationTarget, 0, 0, 1),
                    new FixedInterpolation(15, EasingFunction.EaseOutCirc), CardMoveComponent.MoveName.MoveOffBoard);
                yield return new TriggerSoundAction("fall");
                yield return new VisualOnlyMoveCardAction(id,
                    finalMoveState,
                    new FixedInterpolation(30, EasingFunction.EaseInCirc), CardMoveComponent.MoveName.MoveOffBoard);
                AnimationUtils.StartAnimation(ge, finalMoveState, finalMoveState, new InfiniteInterpolation(), CardMoveComponent.MoveName.MoveOffBoard, (int)context.GameOrSimContext.IngameTick);
            }
        }

        if (entity.hasHealth)
        {
            // Fall damage is the floor number plus one: floor 2 deals 3, and with no floor entity
            // the damage is 1.
            var floor = (context.GameOrSimContext.FloorEntity?.floor.floor ?? 0) + 1;
            yield return new HurtTargetAction(id, floor, HurtSource.Fall);
            yield return new DelayAction(40);
        }

        // Checked again after the hurt and delay, so a card that has already lost its card
        // component is not removed a second time.
        if (entity.hasCard)
        {
            yield return new TryToRemoveFromBoardAction(id, RemoveFromBoardReason.PushOff);
        }
    }
}
