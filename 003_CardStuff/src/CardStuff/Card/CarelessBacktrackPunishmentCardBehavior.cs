/*
 * Charges the hero emeralds for picking up this punishment card. The amount scales with the card's
 * quality, gates pickup and fills the {cost} text token. After two sounds play, the amount is
 * deducted through a LoseGoldAction.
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
    public class CarelessBacktrackPunishmentCardBehavior : BasicBacktrackPunishmentCardBehavior
    {
        public override bool CanBePickedUp(int quality, IGameOrSimContext gameOrSimContext)
        {
            // Uses >=, so pickup is allowed even when it would leave the hero with exactly zero
            // gold.
            return gameOrSimContext.CollectedGoldEntity.collectedGold.value >= Cost(quality, gameOrSimContext);
        }

        private int Cost(int quality, IGameOrSimContext context)
        {
            // The difficulty-adjusted base of 30 is multiplied by quality plus one. If that base
            // stays 30, quality 0 costs 30 and quality 2 costs 90.
            return DifficultyUtils.GetBacktrackGoldLossModifier(30, context) * (1 + quality);
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Lose [b]{cost} Emeralds[/b]";
        }

        public override IEnumerable<ValueTuple<string, object>> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        public override IEnumerable<ValueTuple<string, object>> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            yield return ("cost", Cost(card.card.data.QualityModifier, context));
        }

        public override IEnumerable<IActionData> OnPickup(CardDataID cardID, IGameOrSimContext context, Vector2 cardPosition)
        {
            yield return new TriggerSoundAction("treasureCollect");
            yield return new TriggerSoundAction("pickupSin");

            var cost = Cost(cardID.QualityModifier, context);
            yield return new LoseGoldAction(cost);
        }
    }
}
