/*
 * Moves a card into the quests area and marks it face-up. It then slides the card at 0.5 scale to
 * 40 pixels above the quests area's bottom center, over a tick count that defaults to 20.
 */
using System.Collections.Generic;
using Base.Utils;
using CardStuff.Action;
using Core.Card;
using Godot;

namespace Action
{
    public class MoveCardToQuestsAction : SimpleAction
    {
        private readonly EntityID entityID;
        private readonly int ticks;

        public MoveCardToQuestsAction(EntityID entityID, int ticks = 20)
        {
            this.entityID = entityID;
            this.ticks = ticks;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var entity = context.GameOrSimContext._GetEntityWithID(entityID);

            yield return new TriggerSoundAction("cardMove");
            // Both the state move and the flip happen before the visual move is yielded.
            CardUtils.MoveCardToQuests(entity, context.GameOrSimContext);
            entity.isCardFlipped = true;
            yield return new VisualOnlyMoveCardAction(entityID,
                new MoveState(ScreenPositionUtils.CalculateQuestsBottomCenterPositionScreen() -
                              new Vector2(0, 40),
                    0, 0, 0.5f),
                new FixedInterpolation(ticks, EasingFunction.EaseInOutCubic), CardMoveComponent.MoveName.MoveOffBoard);
        }
    }
}
