/*
 * BeforeOpen adds a card node to the base class's options for each non-quest card in the original
 * deck, and sets the default button label and price text. SelectCard toggles a card in the
 * selection, then recomputes the price, enables or disables the confirm button and rewrites its
 * label. ConfirmButton writes the price and the chosen card IDs onto the trigger entity and hides
 * the popup; this popup does not remove the cards itself.
 */
using Godot;
using Core.Card;
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Core.Utils;
using Base.Utils;
using System;
using CardStuff.Analytics;
using CardStuff.Utils;

namespace CardStuff.Nodes
{
    /// <summary>
    /// Vendor popup that removes chosen non-quest cards from the run deck; the first removal
    /// is free and each further one costs PricePerRemoval.
    /// </summary>
    public class RemoveCardPopupNode : BaseCardVendorPopupNode
    {
        public override void BeforeOpen()
        {
            base.BeforeOpen();
            IList<GameEntity> cards = context._GetCardsWithCardArea(CardArea.OriginalDeck).CardEntitiesInNaturalOrder().Cast<GameEntity>().ToList();
            foreach (GameEntity it in cards)
            {
                // Quest cards are never offered for removal.
                if (it.GetCardType() != CardType.Quest)
                {
                    CardNode entity = BuildAndAddCard(it);
                    options.Add(entity);
                }
            }
            GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" + TranslationServer.Translate("Remove no Cards");
            GetNode<RichTextLabel>("%Explanation").BbcodeText = "[center]" + TranslationServer.Translate("First removal free, then {price} per removal").MyFormat(("price", $"{PricePerRemoval()}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]"));
        }

        int PricePerRemoval()
        {
            // A base price of 50 goes first through the difficulty modifier and then through the
            // looping modifier.
            return LoopingUtils.GetNPCVendorPriceModifier(DifficultyUtils.GetNPCVendorPriceModifier(50, context), context);
        }

        protected override void SelectCard(CardNode cardNode)
        {
            if (selection.Contains(cardNode))
            {
                selection.Remove(cardNode);
            }
            else
            {
                selection.Add(cardNode);
            }
            // One card is free: three selected at 50 each gives (3-1)*50 = 100, one gives 0, and
            // none gives -50, which is clamped to 0.
            var price = Math.Max(0, (selection.Count - 1) * PricePerRemoval());
            var notEnoughMoney = price > context.collectedGold.value;
            // With nothing selected the price is 0, so the button stays enabled and confirming
            // records an empty removal.
            GetNode<Button>("%ConfirmButton").SetDisabledAndNotFocusable(notEnoughMoney);
            if (selection.Count == 0)
            {
                GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" + TranslationServer.Translate("Remove no Cards");
                return;
            }
            // Only English shows the word "free" for a zero price; other languages show 0 with the
            // ruby icon.
            string expectedPriceLanguage = OptionsPersistence.LoadOrDefault().Language == "en" ? "free" : $"0[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]";
            GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" + (notEnoughMoney
                ? TranslationServer.Translate("Cannot remove {count} Card{cardPlural} for {price}").MyFormat(
                    ("count", selection.Count),
                    ("cardPlural", selection.Count > 1 ? "s" : ""),
                    ("price", $"{price}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]"))
                : TranslationServer.Translate("Remove {count} Card{cardPlural} for {price}").MyFormat(
                    ("count", selection.Count),
                    ("cardPlural", selection.Count > 1 ? "s" : ""),
                    ("price", price <= 0 ? expectedPriceLanguage : $"{price}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]")));
        }

        protected override void ConfirmButton()
        {
            // An exception anywhere in this block ends the method without hiding the popup, and
            // any steps already run stay applied.
            try
            {
                CardDataID[] cards = selection.Select(node =>
                {
                    return node.Entity.card.data;
                }).ToArray();
                foreach (CardDataID cardId in cards)
                {
                    GodotAnalyticsHelper.CardRemove(root, cardId);
                }
                // The same formula as SelectCard, evaluated again at confirm time.
                int amount = Math.Max(0, (selection.Count - 1) * PricePerRemoval());
                openedTriggerEntity.AddSpentMoney(amount);
                openedTriggerEntity.AddAffectedCards(cards);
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
