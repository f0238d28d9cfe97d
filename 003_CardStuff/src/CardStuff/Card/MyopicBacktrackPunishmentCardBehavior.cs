/*
 * Takes small keys from the hero when this punishment card is picked up. The price is a
 * difficulty-adjusted base of 1 plus the card's quality, and pickup is refused unless the hero
 * holds at least that many keys.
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
    public class MyopicBacktrackPunishmentCardBehavior : BasicBacktrackPunishmentCardBehavior
    {

        public override bool CanBePickedUp(int quality, IGameOrSimContext gameOrSimContext)
        {
            return gameOrSimContext.CollectedKeysEntity.collectedKeys.value >= Cost(quality, gameOrSimContext);
        }

        private int Cost(int quality, IGameOrSimContext context)
        {
            // If the base stays 1, quality 0 costs one key and quality 2 costs three.
            return DifficultyUtils.GetBacktrackKeyLossModifier(1, context) + quality;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Lose [b]{cost} Small Key(s)[/b]";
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

            // Each key is spent by its own SpendKeyAction, so a cost of 3 yields three actions and
            // a cost of zero or less yields none.
            for (var i = 0; i < cost; i++)
            {
                yield return new SpendKeyAction();
            }
        }
    }
}
