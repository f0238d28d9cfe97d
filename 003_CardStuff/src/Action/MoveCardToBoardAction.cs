/*
 * Places a card entity on a board slot, changing game state first and then yielding a sound and a
 * 25-tick visual slide to the slot's screen position. The card's turn is derived from its flipped
 * flag, which preFlipped can force on beforehand. When keepCardHovering is set, an endless
 * animation whose start and end are the same pose holds the card at the target after it arrives.
 */
using System.Collections.Generic;
using Base.Board;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Card;

namespace Action
{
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
            if (preFlipped)
            {
                entity.isCardFlipped = true;
            }

            // A face-up (flipped) card keeps Y rotation 0 and a face-down card gets pi, so
            // preFlipped has to be applied above this line to have any effect on the rotation.
            var rotationY = entity.isCardFlipped ? 0 : Godot.Mathf.Pi;

            yield return new TriggerSoundAction("cardMove");

            // The state move happens before the visual move is yielded, so the card already counts
            // as on the board while the slide plays.
            CardUtils.MoveCardToBoard(entity, context.GameOrSimContext, boardLocation);

            var targetState = new MoveState(ScreenPositionUtils.CalculateBoardPositionScreen(boardLocation),
                rotationY, 0, 1);
            yield return new VisualOnlyMoveCardAction(entityID, targetState, new FixedInterpolation(25, EasingFunction.EaseInQuad),
                CardMoveComponent.MoveName.MoveToBoard);

            // Only real game entities take part in animation; a simulation entity skips the hover.
            if (entity is GameEntity gameEntity && keepCardHovering)
            {
                // Start and end states are identical and the interpolation never ends, so the card
                // holds the target pose instead of finishing a move.
                AnimationUtils.StartAnimation(gameEntity, targetState, targetState, new InfiniteInterpolation(),
                    CardMoveComponent.MoveName.MoveToBoard, (int)context.GameOrSimContext.IngameTick);
            }
        }
    }
}
