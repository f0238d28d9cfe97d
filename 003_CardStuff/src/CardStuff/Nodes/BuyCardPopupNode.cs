/*
 * Builds a shop popup from the trigger entity that opened it. Each of its affected card IDs
 * becomes a new entity in the Buy area, and each Buy entity gets a priced card widget. Toggling a
 * card updates the selection and compares the summed price with collected gold. That comparison
 * enables or disables the confirm button and greys out cards the remaining gold cannot cover.
 * Prices are recomputed on demand from a seed built from the floor seed and the card's base ID.
 * Confirming destroys every Buy entity, writes the spent total and chosen card data onto the
 * trigger entity, removes its talk-to-NPC component and hides the popup.
 */
using System;
using System.Linq;
using Base.Utils;
using Godot;
using System.Collections.Generic;
using Base.Card;
using Core.Card;
using CardStuff.Utils;
using CardStuff.Service;
using CardStuff.Analytics;
using static Godot.Control;

namespace CardStuff.Nodes {
	/// <summary>
	/// Shop popup: the opening trigger entity's affected card IDs become Buy entities, the
	/// player selects any subset, and confirming records the total spent and the chosen cards back
	/// on that trigger entity.
	/// </summary>
	public class BuyCardPopupNode : BaseCardVendorPopupNode {
		/// <summary>
		/// BBCode inline image appended after non-zero prices in the confirm button label.
		/// </summary>
		private const string RubyIcon = "[img=36]res://assets/TexturePacker/pa.sprites/inline_ruby.tres[/img]";

		override public void BeforeOpen() {
			base.BeforeOpen();

			// The opening trigger entity must implement IAffectedCardsEntity; its card ID list is
			// the shop's stock, in order.
			var openedTriggerEntity = this.openedTriggerEntity as IAffectedCardsEntity;

			var cards = openedTriggerEntity.affectedCards.cardIDs;
			// options for this shop
			for (var i = 0; i < cards.Length; i++) {
				var cardID = cards[i];

				var e = context.CreateEntity();
				e.AddScale(1.0f);
				e.AddCard(cardID);
				e.AddCardArea(CardArea.Buy);
				if (i == 0) {
					// Being on sale switches GetBuyCostRange to the cheaper pair of ranges for
					// this card.
					e.isOnSale = true; // the first card is on sale
				}
			}

			// display the cards
			var scene = (PackedScene)ResourceLoader.Load("res://scenes/card_with_price.tscn");
			// This reads every Buy card in the context, not only the ones just created, so any
			// Buy entities left over would also show up here.
			var cardsInOptions = this.context._GetCardsWithCardArea(CardArea.Buy).Cast<GameEntity>();
			foreach (var card in cardsInOptions) {
				// Each widget is positioned and scaled by its container rather than its entity,
				// always face up, and marked as a Collect interaction.
				var container = scene.Instance<Control>();
				var cardNode = container.GetNode<CardNode>("%Card");
				cardNode.PositionControlledByEntity = false;
				cardNode.ForceFlippedUp = true;
				cardNode.ScaleControlledByEntity = false;
				cardNode.ForceBlueInteractibleGlow = true;
				cardNode.ForceSelectionInteractionType = Core.Card.InteractionType.Collect;
				cardNode.FocusMode = FocusModeEnum.All;
				cardNode.Link(card, context);

				// Pass lets the input catcher receive gui_input while still letting the event
				// propagate to its parents.
				cardNode.GetNode<Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
				rightClickCardFocusHelper.Bind(cardNode, card);
				cardNode.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(SelectCardByMouse), SignalUtils.BindParams(cardNode));
				cardNode.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnGridCard), SignalUtils.BindParams(cardNode));

				// The label shows the same seeded price that UpdateSelectedCards and ConfirmButton
				// compute later.
				var price = this.GetBuyPrice(card);
				container.GetNode<Label>("%Price").Text = $"{price}";
				options.Add(cardNode);
				AddNonCard(container);
			}

			// Sets the initial "Buy no Cards" label and grey-out state before anything is
			// selected.
			UpdateSelectedCards();
		}

		/// <summary>
		/// Clicking a selected card deselects it, so the selection never holds duplicates.
		/// </summary>
		override protected void SelectCard(CardNode cardNode) {
			if (selection.Contains(cardNode)) {
				selection.Remove(cardNode);
			} else {
				selection.Add(cardNode);
			}

			UpdateSelectedCards();
		}

		/// <summary>
		/// Example: with 100 gold and cards priced 40 and 60 selected, spent is 100, not greater
		/// than 100, so the button stays enabled. An unselected card priced 30 is greyed out
		/// because 100 - 100 = 0 &lt; 30.
		/// </summary>
		private void UpdateSelectedCards() {
			var currentRubies = this.context.collectedGold.value;
			var spentRubies = this.selection.Sum(node => {
				return this.GetBuyPrice(node.Entity);
			});

			var spendMoneyLargerThanCollectedMoney = spentRubies > currentRubies; // Don't KIO when equal

			this.GetNode<Button>("%ConfirmButton").SetDisabledAndNotFocusable(spendMoneyLargerThanCollectedMoney, FocusModeEnum.All);

			if (this.selection.Count == 0) {
				this.GetNode<RichButtonNode>("%ConfirmButton").LabelText = $"[center]{TranslationServer.Translate("Buy no Cards")}";
			}
			else {
				// Only used when the total is zero or less: English shows "free", other languages
				// show 0 followed by the ruby icon.
				string zero = OptionsPersistence.LoadOrDefault().Language == "en" ? "free" : $"0{RubyIcon}";
				this.GetNode<RichButtonNode>("%ConfirmButton").LabelText =
				$"[center]{(spendMoneyLargerThanCollectedMoney ?
				TranslationServer.Translate("Cannot buy {count} Card{cardPlural} for {price}").MyFormat(("count", this.selection.Count), ("cardPlural", this.selection.Count > 1 ? "s" : ""), ("price", $"{spentRubies}{RubyIcon}")) :
				(TranslationServer.Translate("Buy {count} Card{cardPlural} for {price}").MyFormat(("count", this.selection.Count), ("cardPlural", this.selection.Count > 1 ? "s" : ""), ("price", spentRubies <= 0 ? zero : $"{spentRubies}{RubyIcon}"))))}";
			}

			foreach (var option in this.options) {
				var wasClicked = this.selection.Contains(option);
				option.ForceInteractibleGlow = wasClicked;
				option.ForceSparkle = wasClicked;

				// Can't buy more than available gold
				var greyOut = currentRubies - spentRubies < GetBuyPrice(option.Entity);
				// Selected cards are never greyed, since their price is already counted in
				// spentRubies.
				option.ForceGreyedOut = greyOut && !wasClicked;
			}
		}

		/// <summary>
		/// Base ranges before modifiers: weapons and armor cost 80–130, or 50–80 on sale; all other
		/// cards cost 30–50, or 10–20 on sale.
		/// </summary>
		private (int min, int max) GetBuyCostRange(GameEntity card) {
			if (CardUtils.GetCardType(card) is CardType.Weapon or CardType.Armor) {
				if (card.isOnSale) {
					return (50, 80);
				}
				return (80, 130);
			}
			if (card.isOnSale) {
				return (10, 20);
			}
			return (30, 50);
		}

		private int GetBuyPrice(GameEntity card) {
			var (minCost, maxCost) = this.GetBuyCostRange(card);
			// Both ends pass through the difficulty modifier first and the looping modifier
			// second.
			minCost = LoopingUtils.GetNPCVendorPriceModifier(DifficultyUtils.GetNPCVendorPriceModifier(minCost, context), context);
			maxCost = LoopingUtils.GetNPCVendorPriceModifier(DifficultyUtils.GetNPCVendorPriceModifier(maxCost, context), context);
			// Combining the floor seed with the base ID's hash gives every card with the same base
			// ID on one floor the same seed.
			var cardHash = card.card.data.BaseID.GetHashCode();
			var nodeDungeonRun = GameStateService._GetDungeonRunOrDefault();
			var floorSeed = nodeDungeonRun.FloorSeed;

			var seed = MyRandom.DeriveSeed(floorSeed, cardHash);
			var random = new MyRandom(seed);
			return random.Range(minCost, maxCost + 1);
		}

		override protected void ConfirmButton() {
			try {
				var spentRubies = this.selection.Sum(node => {
					return this.GetBuyPrice(node.Entity);
				});
				// Card data is captured before the Buy entities are flagged destroyed below.
				var affectedCardIDs = selection.Select(node => node.Entity.card.data).ToArray();
				foreach (var affectedCardID in affectedCardIDs) {
					GodotAnalyticsHelper.CardBuy(root, affectedCardID);
				}

				// All Buy entities are destroyed, not just the chosen ones, so the next shop
				// starts with an empty Buy area.
				foreach (GameEntity c in context._GetCardsWithCardArea(CardArea.Buy)) {
					c.isDestroyed = true;
				}

				var oTE = this.openedTriggerEntity as ISpentMoneyEntity;
				oTE.AddSpentMoney(spentRubies);

				var openedTriggerEntity = this.openedTriggerEntity as IAffectedCardsEntity;
				// The chosen cards replace the stock list; an empty selection writes an empty
				// array.
				openedTriggerEntity.ReplaceAffectedCards(affectedCardIDs);

				var oTE2 = this.openedTriggerEntity as ITalkToNPCEntity;
				oTE2.RemoveTalkToNPC();
				this.openedTriggerEntity = null;


				this.HideDeferred();
			} catch (Exception) {
				// Really bad things when executing the bundles now, so ignore for now
			}
		}
	}
}
