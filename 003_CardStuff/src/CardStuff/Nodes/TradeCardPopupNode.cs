/*
 * Runs a vendor popup that lets the player pick up to MaxTrades cards from the original deck to
 * trade away. BeforeOpen lists the eligible cards and explains the pricing. SelectCard toggles a
 * card and updates the confirm button's state and label. ConfirmButton records the trade on the
 * trigger entity that opened the popup, then hides it. The first card is free and each further
 * card costs PricePerTrade, computed the same way in SelectCard and ConfirmButton so the label and
 * the charge agree.
 */
using System;
using System.Linq;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Analytics;
using Core.Card;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Nodes
{
    public class TradeCardPopupNode : BaseCardVendorPopupNode
    {
        private readonly int MaxTrades = 3;

        public override void BeforeOpen()
        {
            base.BeforeOpen();

            // Cards come in CardUtils' natural order, so the offered list follows that order.
            foreach ((GameEntity entity, _) in CardUtils.CardEntitiesInNaturalOrder(context
                             ._GetCardsWithCardArea(CardArea.OriginalDeck)
                             .Cast<IGameOrSimEntity>())
                         .Cast<GameEntity>()
                         .Select((x, i) => (x, i)))
            {
                CardType type = CardUtils.GetCardType(entity);
                // Quest, Punishment and Affliction cards are never offered for trade.
                if (type == CardType.Quest || type == CardType.Punishment || type == CardType.Affliction)
                    continue;

                CardNode node = BuildAndAddCard(entity);
                options.Add(node);
            }

            GetNode<RichButtonNode>("%ConfirmButton").LabelText =
                "[center]" + TranslationServer.Translate("Trade no Cards");

            GetNode<RichTextLabel>("%Explanation").BbcodeText =
                "[center]" + TranslationServer.Translate("First trade free, then {price} per trade\n{max} trades max"
                    ).MyFormat(("price", $"{PricePerTrade()}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]"), ("max", MaxTrades));
        }

        private int PricePerTrade()
        {
            // A base price of 20 passes through the difficulty modifier and then the looping
            // modifier.
            return LoopingUtils.GetNPCVendorPriceModifier(
                DifficultyUtils.GetNPCVendorPriceModifier(20, context), context);
        }

        protected override void SelectCard(CardNode cardNode)
        {
            if (selection.Contains(cardNode))
                selection.Remove(cardNode);
            else
                selection.Add(cardNode);

            // The first card is free: with PricePerTrade 20, three cards cost 40 and one card
            // costs 0. Math.Max keeps an empty selection at 0.
            int price = Math.Max(0, (selection.Count - 1) * PricePerTrade());
            bool cannotAfford = price > context.collectedGold.value;
            bool tradeLargerThanMax = selection.Count > MaxTrades;
            // Disabled when the price exceeds collected gold or when more than MaxTrades cards are
            // picked.
            GetNode<Godot.Button>("%ConfirmButton").SetDisabledAndNotFocusable(cannotAfford | tradeLargerThanMax);
            if (selection.Count == 0)
                GetNode<RichButtonNode>("%ConfirmButton").LabelText =
                    "[center]" + TranslationServer.Translate("Trade no Cards");
            else
            {
                // English shows the word "free"; other languages show 0 with the ruby icon.
                string free = OptionsPersistence.LoadOrDefault().Language == "en"
                    ? "free"
                    : "0[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]";
                GetNode<RichButtonNode>("%ConfirmButton").LabelText =
                    "[center]" + (cannotAfford | tradeLargerThanMax
                        ? TranslationServer.Translate("Cannot trade {count} Card{cardPlural} for {price}").MyFormat(
                            ("count", selection.Count), ("cardPlural", selection.Count > 1 ? "s" : ""), ("price", $"{price}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]"))
                        : TranslationServer.Translate("Trade {count} Card{cardPlural} for {price}").MyFormat(
                        ("count", selection.Count), ("cardPlural", selection.Count > 1 ? "s" : ""), ("price", price <= 0 ? free : $"{price}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]")));
            }
        }

        protected override void ConfirmButton()
        {
            try
            {
                // Card data IDs are collected before anything changes, and each one is reported to
                // analytics.
                CardDataID[] selectedCardIDs = selection.Select(node => node.Entity.card.data).ToArray();
                int price = Math.Max(0, (selection.Count - 1) * PricePerTrade());

                foreach (CardDataID cardDataID in selectedCardIDs)
                    GodotAnalyticsHelper.CardTrade(root, cardDataID);

                openedTriggerEntity.AddSpentMoney(price);
                openedTriggerEntity.AddAffectedCards(selectedCardIDs);
                openedTriggerEntity.RemoveTalkToNPC();
                openedTriggerEntity = null;
                HideDeferred();
            }
            catch (Exception)
            {
            }
        }
    }
}
