/*
 * Moves a card into the hero's gear area and flies it there face up over 20 ticks. The target area
 * is resolved before the move so the flight heads to the area CardUtils assigns.
 */
using System.Collections.Generic;
using Base.Utils;
using CardStuff.Action;
using Core.Card;

namespace Action;

public class MoveCardToHeroGearAction : SimpleAction
{
    private readonly EntityID entityID;
    /// <summary>
    /// Passed through to CardUtils.MoveCardToHeroGear to choose where the card is placed within the
    /// gear.
    /// </summary>
    private readonly bool atBottom;
        
    public MoveCardToHeroGearAction(EntityID entityID, bool atBottom = false)
    {
        this.entityID = entityID;
        this.atBottom = atBottom;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        var entity = context.GameOrSimContext._GetEntityWithID(entityID);
        var pile = CardUtils.GetCorrectHeroGearArea(entity);
        yield return new TriggerSoundAction("cardMove");
        CardUtils.MoveCardToHeroGear(entity, context.GameOrSimContext, atBottom);
        // Gear cards are shown face up, so the flight also uses rotation 0.
        entity.isCardFlipped = true;

        yield return new VisualOnlyMoveCardAction(entityID,
            new MoveState(ScreenPositionUtils.CalculateHeroGearPositionScreen(pile), 0, 0, 1),
            new FixedInterpolation(20, EasingFunction.EaseInOutCubic), CardMoveComponent.MoveName.Flying);
    }
}
