/*
 * Implements IActionData directly and returns its whole result in one call. If the card exists and
 * sits in the weapon, armor or trinkets area, it finishes with a sequence: first a drop animation,
 * then a rotated 20-tick move back to the draw pile. In every other case it finishes with no
 * follow-up.
 */
using Action;
using CardStuff.Action;

namespace Core.Action
{
    public class DropCardAction : IActionData
    {
        private readonly EntityID cardID;

        public DropCardAction(EntityID cardID)
        {
            this.cardID = cardID;
        }

        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            var card = context.GameOrSimContext._GetEntityWithID(cardID);
            if (card == null || (card.cardArea.Area != Base.Card.CardArea.HeroGearWeapon &&
                                 card.cardArea.Area != Base.Card.CardArea.HeroGearArmor &&
                                 card.cardArea.Area != Base.Card.CardArea.Trinkets))
            {
                return ActionResultFinished.Simple;
            }

            // The animation and the pile move are wrapped in one sequence, so the move starts
            // after the animation trigger. The payload is not read.
            return new ActionResultFinished(new SequenceAction(new TriggerAnimationAction(card.iD.value, new AnimationTrigger("drop")),
                new MoveCardToDrawPileAction(card.iD.value, true, 20)));
        }
    }
}
