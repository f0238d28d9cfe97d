/*
 * Runs a vendor popup where the player picks deck cards to upgrade and pays for every upgrade
 * after the first. Opening the popup creates a preview entity in the Upgrade card area for each
 * eligible deck card and builds a selectable node for each one. Selecting a card raises its
 * preview entity's quality by one, and deselecting lowers it again. Meanwhile the confirm button's
 * label and enabled state follow the running cost against collected gold. Confirming turns the
 * selections back into their deck IDs, records them and the cost on the trigger entity that opened
 * the popup, destroys the preview entities and hides the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Base.Utils;
using Component;
using Core.Card;
using CardStuff.Analytics;
using CardStuff.Base.Card;
using CardStuff.Card;
using CardStuff.Utils;
using CardStuff.Nodes;
using Godot;

namespace CardStuff.Nodes
{
    public class UpgradeCardPopupNode : BaseCardVendorPopupNode
    {
        public override void BeforeOpen()
        {
            base.BeforeOpen();

            foreach (var dungeonRunCard in context.dungeonRunDeck.cards.InNaturalOrder())
            {
                var cardBehavior = CardRepository.GenerateCardBehaviorFromData(dungeonRunCard);
                // A card is offered only if one more upgrade stays within its MaxUpgrade and it is
                // not an Affliction. A card already at MaxUpgrade is skipped.
                if (cardBehavior is IUpgradeableCardBehavior upgradeableCardBehavior
                    && dungeonRunCard.QualityModifier + 1 <= upgradeableCardBehavior.MaxUpgrade
                    && dungeonRunCard.GetCardType() != CardType.Affliction)
                {
                    var entity = context.CreateEntity();
                    entity.AddScale(1);
                    entity.AddCard(dungeonRunCard);
                    entity.AddCardArea(CardArea.Upgrade);
                }
            }


            // This reads back the entities created just above, so it has to run after that loop.
            foreach (var randomCardEntity in context._GetCardsWithCardArea(CardArea.Upgrade).Cast<GameEntity>() )
            {
                var randomCardNode = BuildAndAddCard(randomCardEntity);

                options.Add(randomCardNode);
            }

            GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" + TranslationServer.Translate("Upgrade no Cards");
            GetNode<RichTextLabel>("%Explanation").BbcodeText = "[center]" + TranslationServer.Translate("First upgrade free, then {price} per upgrade").MyFormat(("price", $"{PricePerUpgrade()}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]"));
        }
        

        protected override void SelectCard(CardNode cardNode)
        {
            // Toggles the card in or out of the selection. The entity's ID goes up by one on
            // select so the node shows the upgraded card, and back down on deselect. A selected
            // entity therefore always sits exactly one quality above its deck card.
            if (selection.Contains(cardNode))
            {
                selection.Remove(cardNode);
                cardNode.Entity.ReplaceCard(new CardDataID(cardNode.Entity.card.data.BaseID, cardNode.Entity.card.data.QualityModifier - 1));
            }
            else
            {
                selection.Add(cardNode);
                cardNode.Entity.ReplaceCard(new CardDataID(cardNode.Entity.card.data.BaseID, cardNode.Entity.card.data.QualityModifier + 1));
            }

	        // The first upgrade is free. At a price of 50, one selection costs 0 and three cost
	        // 100. Max holds an empty selection at 0 instead of -50.
	        var cost = Math.Max(0, (selection.Count - 1) * PricePerUpgrade());
	        // Despite its name, this is true when the cost exceeds the gold held. It then disables
	        // the confirm button and picks the "Cannot upgrade" label below.
	        var canAfford = cost > context.collectedGold.value;
	        GetNode<Button>("%ConfirmButton").SetDisabledAndNotFocusable(canAfford);

	        if (selection.Count == 0)
	        {
		        GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" + TranslationServer.Translate("Upgrade no Cards");
		        return;
	        }
	        // English shows the word free, while other languages show a zero price with the ruby
	        // icon.
	        var free = CardStuff.Utils.OptionsPersistence.LoadOrDefault().Language == "en" ? "free" : $"0[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]";
            GetNode<RichButtonNode>("%ConfirmButton").LabelText = "[center]" + (canAfford
                ? TranslationServer.Translate("Cannot upgrade {count} Card{cardPlural} for {price}")
                    .MyFormat(("count", selection.Count), ("cardPlural", selection.Count > 1 ? "s" : ""), ("price", $"{cost}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]"))
                : TranslationServer.Translate("Upgrade {count} Card{cardPlural} for {price}")
                    .MyFormat(("count", selection.Count), ("cardPlural", selection.Count > 1 ? "s" : ""), ("price", $"{(cost <= 0 ? free : $"{cost}[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]")}")));
        }

        int PricePerUpgrade()
        {
            // Starts from a base of 50, applies the difficulty modifier, then applies the looping
            // modifier to that result.
            return LoopingUtils.GetNPCVendorPriceModifier(DifficultyUtils.GetNPCVendorPriceModifier(50, context), context);
        }


        protected override void ConfirmButton()
        {
	        try
	        {
		        // Selected entities carry the previewed +1 quality, so subtracting one gives the
		        // cards as they stand in the deck. The cost uses the same formula as SelectCard.
		        var upgrades = selection.Select(node => node.Entity.card.data).Select(d => new CardDataID(d.BaseID, d.QualityModifier - 1)).ToArray();
		        var cost = Math.Max(0, (selection.Count - 1) * PricePerUpgrade());

		        foreach (var upgrade in upgrades)
		        {
			        GodotAnalyticsHelper.CardUpgrade(root, upgrade);
		        }

		        // Every preview entity is marked destroyed, selected or not, so none stay in the
		        // Upgrade area after the popup closes.
		        foreach (var cardEntity in context._GetCardsWithCardArea(CardArea.Upgrade))
		        {
			        cardEntity.isDestroyed = true;
		        }

		        // The spent money and affected cards are stored on the trigger entity that opened
		        // the popup. Removing TalkToNPC and then dropping the reference ends this popup's
		        // link to that trigger.
		        openedTriggerEntity.AddSpentMoney(cost);
		        openedTriggerEntity.AddAffectedCards(upgrades);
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
