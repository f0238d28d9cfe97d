/*
 * Adds a fatigue card to the hero's deck as the price of picking up this punishment card, with no
 * resource check. The fatigue card's upgrade level comes from one helper, so the description, the
 * related-card list and the card actually created all name the same upgrade.
 */
using System;
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Godot;

namespace CardStuff.Card
{
    public class TiredBacktrackPunishmentCardBehavior : BasicBacktrackPunishmentCardBehavior
    {
        public override bool CanBePickedUp(int quality, IGameOrSimContext gameOrSimContext)
        {
            // Always allowed, since pickup spends nothing the hero could lack.
            return true;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Add [b]{fatigue}[/b] to Deck";
        }

        public override IEnumerable<ValueTuple<string, object>> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        public override IEnumerable<ValueTuple<string, object>> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            yield return ("fatigue", CardNames.Generate(new CardDataID("fatigue", FatigueUpgrade(card.card.data.QualityModifier, context)), true));
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("fatigue", FatigueUpgrade(card.card.data.QualityModifier, context));
        }

        private int FatigueUpgrade(int quality, IGameOrSimContext context)
        {
            // The difficulty helper's result is clamped to the range 0 to
            // CardRepository.GlobalMaxUpgrade, so no quality or modifier can yield an out-of-range
            // upgrade.
            return Mathf.Clamp(DifficultyUtils.GetFatigueUpgradeModifier(quality, context), 0, CardRepository.GlobalMaxUpgrade);
        }


        public override IEnumerable<IActionData> OnPickup(CardDataID cardID, IGameOrSimContext context, Vector2 cardPosition)
        {
            yield return new TriggerSoundAction("pickupSin");

            var cid = new CardDataID("fatigue", FatigueUpgrade(cardID.QualityModifier, context));
            // Puts the fatigue card into the current draw pile, starting from the picked card's
            // position, and the next action also adds it to the deck itself.
            yield return new CreateCardInDrawPileStartingFromPositionAction(cid, cardPosition, true, false, null, 50);
            yield return new PermanentlyAddCardToDeckAction(cid);
        }
    }
}
