/*
 * Returns a card entity that still has a card component to the draw pile chosen for it. It then
 * plays a sound and a visual slide to a point above that pile's bottom center at 0.5 scale. After
 * a one-tick delay, a behavior rebuilt from the card's data can yield follow-up actions through
 * its after-moved-to-pile hook, and those are passed on in order. A missing entity, or one without
 * a card component, yields nothing.
 */
using System.Collections.Generic;
using Base.Card;
using Base.Utils;
using CardStuff;
using CardStuff.Action;
using CardStuff.Card;
using Core.Card;
using Godot;

namespace Action
{
    public class MoveCardToDrawPileAction : SimpleAction
    {
        public readonly EntityID entityID;
        private readonly int ticks;
        private readonly bool rotate;

        public MoveCardToDrawPileAction(EntityID entityID, bool rotate = true, int ticks = 20)
        {
            this.entityID = entityID;
            this.rotate = rotate;
            this.ticks = ticks;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity != null)
            {
                if (!entity.hasCard)
                {
                    yield break;
                }

                var pile = CardUtils.GetCorrectDrawPile(entity);
                // Game state moves before any sound or visual is yielded.
                CardUtils.MoveCardToDrawPile(entity, pile, context.GameOrSimContext, true);
                yield return new TriggerSoundAction("cardMove");
                // The target is 40 pixels above the pile's bottom center. The third MoveState
                // value is pi when rotate is true and 0 otherwise.
                yield return new VisualOnlyMoveCardAction(entityID,
                    new MoveState(
                        ScreenPositionUtils.CalculateDrawPileBottomCenterPositionScreen(pile) + new Vector2(0, -40),
                        0, rotate ? Mathf.Pi : 0,
                        0.5f), new FixedInterpolation(ticks, EasingFunction.EaseInOutCubic),
                    CardMoveComponent.MoveName.MoveOffBoard);
                // Cleared after the visual move is yielded, so the card rests in the pile
                // face-down.
                entity.isCardFlipped = false;
                yield return new DelayAction(1);
                // The card component is checked again after the delay, before its data is read.
                if (entity.hasCard)
                {
                    // A fresh behavior object is generated from the card data rather than read
                    // from the entity.
                    var behavior = CardRepository.GenerateCardBehaviorFromData(entity.card.data);
                    
                    foreach (var before in behavior.OnAfterMovedToPile(context.GameOrSimContext.HeroEntity, entity,
                        context.GameOrSimContext))
                    {
                        yield return before;
                    }
                }
            }
        }
    }
}
