/*
 * Lowers the hero's maximum health as the price of picking up this card, by a difficulty-adjusted
 * base of 3 plus the card's quality. The same figure decides whether pickup is allowed and fills
 * the {cost} placeholder.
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
    public class FragileBacktrackPunishmentCardBehavior : BasicBacktrackPunishmentCardBehavior
    {
        public override bool CanBePickedUp(int quality, IGameOrSimContext gameOrSimContext)
        {
            // Strictly greater: a cost equal to the current maximum HP refuses pickup.
            return gameOrSimContext.HeroEntity.health.max > Cost(quality, gameOrSimContext);
        }

        private int Cost(int quality, IGameOrSimContext context)
        {
            // Quality adds linearly, so if the base stays 3, quality 4 gives 7.
            return DifficultyUtils.GetBacktrackHPReductionModifier(3, context) + quality;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Lower Max HP by {cost}[/b]";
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
            // Recomputed from the picked card's quality, so it matches the value shown in the
            // description.
            var cost = Cost(cardID.QualityModifier, context);

            yield return new DecreaseMaxHealthTargetAction(context.HeroEntity.iD.value, cost);
            yield return new DelayAction(30);
        }
    }
}
