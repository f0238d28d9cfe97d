/*
 * Lists cards from the original deck as removal options; the player toggles any subset. Confirming
 * logs a removal event for each chosen card and adds the chosen card data to the trigger entity's
 * affected cards. It then removes the entity's talk-to-NPC component and hides the popup.
 */
using Base.Utils;
using Godot;
using System.Linq;
using Base.Card;
using Core.Card;
using CardStuff.Card;
using CardStuff.Utils;
using CardStuff.Service;
using CardStuff.Analytics;

namespace CardStuff.Nodes {
	public class CollectorPopupNode : BaseCardVendorPopupNode {
		override public void BeforeOpen() {
			base.BeforeOpen();

			// only display collection cards that are upgradable
			foreach (var cardEntity in Core.Card.CardUtils.CardEntitiesInNaturalOrder(this.context._GetCardsWithCardArea(CardArea.OriginalDeck)).Cast<GameEntity>()) {
				var cardId = cardEntity.card.data;
				var behavior = CardRepository.GenerateCardBehaviorFromData(cardId);
				// Only upgradeable cards with a quality modifier above zero are listed, and
				// afflictions are excluded.
				if (behavior is IUpgradeableCardBehavior && cardId.QualityModifier > 0 && Core.Card.CardUtils.GetCardType(cardEntity) != CardType.Affliction) {
					var cardNode = this.BuildAndAddCard(cardEntity);
					this.options.Add(cardNode);
				}

			}

			// Initial label before anything is selected.
			this.GetNode<RichButtonNode>("%ConfirmButton").LabelText = $"[center]{TranslationServer.Translate("Remove no Cards")}";
		}

		override protected void SelectCard(CardNode cardNode) {
			if (this.selection.Contains(cardNode)) {
				this.selection.Remove(cardNode);
			} else {
				this.selection.Add(cardNode);
			}

			if (this.selection.Count == 0) {
				this.GetNode<RichButtonNode>("%ConfirmButton").LabelText = $"[center]{TranslationServer.Translate("Remove no Cards")}";
			} else {
				// Example in the untranslated text: one card reads "Remove 1 Card", two read
				// "Remove 2 Cards".
				this.GetNode<RichButtonNode>("%ConfirmButton").LabelText = $"[center]{TranslationServer.Translate("Remove {count} Card{cardPlural}").MyFormat(("count", this.selection.Count), ("cardPlural", this.selection.Count > 1 ? "s" : ""))}";
			}
		}

		override protected void ConfirmButton() {
			try {
				var affectedCardIDs = this.selection.Select(node => node.Entity.card.data).ToArray();
				foreach (var affectedCardID in affectedCardIDs) {
					GodotAnalyticsHelper.CardRemove(this.root, affectedCardID);
				}

				var oTE = this.openedTriggerEntity as IAffectedCardsEntity;
				// Unlike the shop, this adds affected cards rather than replacing them and
				// destroys no entities; an empty selection adds an empty array.
				oTE.AddAffectedCards(affectedCardIDs);
				var oTE2 = this.openedTriggerEntity as ITalkToNPCEntity;
				oTE2.RemoveTalkToNPC();
				this.openedTriggerEntity = null;

				this.HideDeferred();
			} catch {
				// Really bad things when executing the bundles now, so ignore for now
			}
		}
	}
}
