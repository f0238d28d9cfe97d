/*
 * Moves a card into the trinkets area, turns it face up, and flies it above the trinkets area's
 * bottom centre over the given number of ticks (default 20).
 */
using System.Collections.Generic;
using Base.Utils;
using CardStuff.Action;
using Core.Card;
using Godot;

namespace Action;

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

        // The lift is 40 + 16 * PixelartScale pixels, so a scale of 3 raises the target by 88
        // pixels.
        yield return new VisualOnlyMoveCardAction(entityID,
            new MoveState(ScreenPositionUtils.CalculateTrinketsBottomCenterPositionScreen() - new Vector2(0, (40 + 16 * Invariants.PixelartScale)), 0, 0, 1),
            new FixedInterpolation(ticks, EasingFunction.EaseInOutCubic), CardMoveComponent.MoveName.Flying);
    }
}
