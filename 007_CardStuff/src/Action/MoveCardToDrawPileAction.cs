/*
 * Returns a card to the draw pile that CardUtils picks for it. It plays a move sound and queues a
 * flight to a point 40 pixels above the pile's bottom centre, optionally rotating the card on the
 * way. Afterwards it turns the card face down, waits one tick, and streams the card behavior's
 * OnAfterMovedToPile actions. A missing entity, or one without a card, produces nothing.
 */
using System.Collections.Generic;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using Core.Card;
using Godot;

namespace Action;

public class MoveCardToDrawPileAction : SimpleAction
{
    public readonly EntityID entityID;
    private readonly int ticks;
    /// <summary>
    /// When true, the flight turns the card by pi; otherwise the rotation value stays 0.
    /// </summary>
    private readonly bool rotate;

    public MoveCardToDrawPileAction(EntityID entityID, bool rotate, int ticks)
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
            // The pile is resolved first so that the state change and the flight target use the
            // same pile.
            CardUtils.MoveCardToDrawPile(entity, pile, context.GameOrSimContext, true);
            yield return new TriggerSoundAction("cardMove");

            yield return new VisualOnlyMoveCardAction(entityID,
                new MoveState(ScreenPositionUtils.CalculateDrawPileBottomCenterPositionScreen(pile) +
                              new Vector2(0, -40),
                    0, rotate ? Mathf.Pi : 0, 0.5f), new FixedInterpolation(ticks, EasingFunction.EaseInOutCubic),
                CardMoveComponent.MoveName.Flying);
            // Set after the flight is queued, so the card is marked face down once it is in the
            // pile.
            entity.isCardFlipped = false;
            yield return new DelayAction(1);
            // Checked again after the delay; if the card component is gone by then, the behavior
            // hook is skipped.
            if (entity.hasCard)
            {
                var behavior = CardRepository.GenerateCardBehaviorFromData(entity.card.data);
                foreach (var action in behavior.OnAfterMovedToPile(context.GameOrSimContext.HeroEntity, entity,
                             context.GameOrSimContext))
                {
                    yield return action;
                }
            }
        }
    }
}
