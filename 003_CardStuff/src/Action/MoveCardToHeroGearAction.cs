/*
 * Moves a card into the hero gear area that fits it and marks it face-up. It then yields a 20-tick
 * slide at full scale to that area's screen position. The atBottom flag is passed to the state
 * move unchanged and does not affect the visual target.
 */
using System.Collections.Generic;
using Base.Utils;
using CardStuff.Action;
using Core.Card;
using Godot;

namespace Action
{
    public class MoveCardToHeroGearAction : SimpleAction
    {
        private readonly EntityID entityID;
        private readonly bool atBottom;

        public MoveCardToHeroGearAction(EntityID entityID, bool atBottom = false)
        {
            this.entityID = entityID;
            this.atBottom = atBottom;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var entity = context.GameOrSimContext._GetEntityWithID(entityID);
            // The area is looked up before the state move, and the result is used only for the
            // visual target.
            var pile = CardUtils.GetCorrectHeroGearArea(entity);

            yield return new TriggerSoundAction("cardMove");
            // Here the sound is yielded before the state change, unlike the board and draw-pile
            // moves.
            CardUtils.MoveCardToHeroGear(entity, context.GameOrSimContext, atBottom);
            entity.isCardFlipped = true;
            yield return new VisualOnlyMoveCardAction(entityID,
                new MoveState(ScreenPositionUtils.CalculateHeroGearPositionScreen(pile), 0, 0, 1),
                new FixedInterpolation(20, EasingFunction.EaseInOutCubic), CardMoveComponent.MoveName.MoveOffBoard);
        }
    }
}
