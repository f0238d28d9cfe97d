/*
 * Hurts the hero when this card is picked up, scaling a difficulty-adjusted base of 4 by quality
 * plus one. The same amount gates pickup and fills the {cost} text.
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
    public class RecklessBacktrackPunishmentCardBehavior : BasicBacktrackPunishmentCardBehavior
    {
        public override bool CanBePickedUp(int quality, IGameOrSimContext gameOrSimContext)
        {
            // Compares against current HP, not maximum HP, and strictly: pickup is refused when
            // the damage would equal or exceed the hero's health.
            return gameOrSimContext.HeroEntity.health.value > HealthCost(quality, gameOrSimContext);
        }

        private int HealthCost(int quality, IGameOrSimContext context)
        {
            // If the base stays 4, quality 0 deals 4 damage and quality 2 deals 12.
            return DifficultyUtils.GetBacktrackHPLossModifier(4, context) * (1 + quality);
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Lose [b]{cost} HP[/b]";
        }

        public override IEnumerable<ValueTuple<string, object>> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        public override IEnumerable<ValueTuple<string, object>> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            yield return ("cost", HealthCost(card.card.data.QualityModifier, context));
        }

        public override IEnumerable<IActionData> OnPickup(CardDataID cardID, IGameOrSimContext context, Vector2 cardPosition)
        {
            // Damage is recomputed from the picked card's quality and tagged with
            // HurtSource.Backtrack.
            yield return new HurtTargetAction(context.HeroEntity.iD.value, HealthCost(cardID.QualityModifier, context), HurtSource.Backtrack, HurtType.Regular, true);
        }
    }
}
