using System;
using System.Collections.Generic;
using Action;
using CardStuff;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Card;

namespace Core.Action
{
    /// <summary>
    /// Asks an equipped card to handle being dropped. Only a card with an ID and a card area,
    /// sitting in the weapon, armor or trinkets area, qualifies. If its behavior, rebuilt from the
    /// card data, is equipable gear, a before-drop marker carrying the reason is yielded, and then
    /// the behavior's own drop response runs as one sequence. Any other behavior yields nothing.
    /// </summary>
    public class RequestDropCardAction : SimpleAction
    {
        private readonly EntityID cardID;
        private readonly RequestDropReason reason;

        public RequestDropCardAction(EntityID cardID, RequestDropReason reason)
        {
            this.cardID = cardID;
            this.reason = reason;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var card = context.GameOrSimContext._GetEntityWithID(cardID);
            if (card == null || !card.hasID || !card.hasCardArea ||
                (card.cardArea.Area != Base.Card.CardArea.HeroGearWeapon &&
                 card.cardArea.Area != Base.Card.CardArea.HeroGearArmor &&
                 card.cardArea.Area != Base.Card.CardArea.Trinkets))
            {
                yield break;
            }

            var behavior = CardRepository.GenerateCardBehaviorFromData(card.card.data);

            if (behavior is IEquipableGearCardBehavior egcb)
            {
                yield return new BeforeCardDropPlaceholderAction(card.iD.value, reason);
                // Yielded after the marker, so the behavior's drop response always follows it.
                yield return new SequenceAction(egcb.OnDropRequest(card, reason, context.GameOrSimContext));
            }
        }
    }
}
