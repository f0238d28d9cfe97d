/*
 * Moves a card into the trinkets area and marks it face-up. It then slides the card at full scale
 * toward the trinkets area's bottom center, over a tick count that defaults to 20.
 */
using System.Collections.Generic;
using Base.Utils;
using CardStuff.Action;
using Core.Card;
using Godot;

namespace Action
{
    public class MoveCardToTrinketsAction : SimpleAction
    {
        private readonly EntityID entityID;
        private readonly int ticks;

        public MoveCardToTrinketsAction(EntityID entityID, int ticks = 20)
        {
            this.entityID = entityID;
            this.ticks = ticks;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var entity = context.GameOrSimContext._GetEntityWithID(entityID);

            yield return new TriggerSoundAction("cardMove");
            CardUtils.MoveCardToTrinkets(entity, context.GameOrSimContext);
            entity.isCardFlipped = true;
            // The vertical offset is 40 plus 16 times the pixel-art scale. With a scale of 4, for
            // example, the card stops 104 pixels above the bottom center.
            yield return new VisualOnlyMoveCardAction(entityID,
                new MoveState(ScreenPositionUtils.CalculateTrinketsBottomCenterPositionScreen() -
                              new Vector2(0, 40 + 16 * Invariants.PixelartScale),
                    0, 0, 1), new FixedInterpolation(ticks, EasingFunction.EaseInOutCubic),
                CardMoveComponent.MoveName.MoveOffBoard);
        }
    }
}
