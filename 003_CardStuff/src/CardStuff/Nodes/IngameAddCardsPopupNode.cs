/*
 * A popup that offers a set of cards and returns one choice through a callback. Setup stores the
 * cards, the mustPick flag, a pick filter and the callback. BeforeOpen builds a preview entity and
 * node for each card and greys out those the filter rejects. Selecting works like a single-choice
 * toggle, and the confirm button is enabled only when the current choice meets mustPick.
 */
using System;
using System.Linq;
using Base.Card;
using Godot;

namespace CardStuff.Nodes {
    /// <summary>
    /// Script of ingame_add_cards_popup: offers cards, the player picks one, and confirming hands
    /// the pick (or null when nothing was picked and picking is optional) to the callback.
    /// </summary>
    public class IngameAddCardsPopupNode : BaseCardVendorPopupNode {
        private CardDataID[] cards = new CardDataID[0];
        private Func<CardDataID, bool> canPick = _ => true;
        private Action<CardDataID?> onConfirm;
        private bool mustPick;

        /// <summary>
        /// BeforeOpen builds its nodes from these fields, so Setup must be called before the popup
        /// opens.
        /// </summary>
        public void Setup(CardDataID[] cards, bool mustPick, Func<CardDataID, bool> canPick, Action<CardDataID?> onConfirm) {
            this.cards = cards;
            this.mustPick = mustPick;
            this.canPick = canPick;
            this.onConfirm = onConfirm;
        }

        public override void BeforeOpen() {
            base.BeforeOpen();
            foreach (var id in cards) {
                var e = context.CreateEntity();
                e.AddScale(1.0f);
                e.AddCard(id);
                var node = BuildAndAddCard(e);
                // Rejected cards are still shown, but SelectCard ignores clicks on them.
                node.ForceGreyedOut = !canPick(id);
                options.Add(node);
            }
            UpdateConfirm();
        }

        protected override void SelectCard(CardNode cardNode) {
            if (cardNode.ForceGreyedOut == true) return;
            // At most one card is ever selected: clicking the selected card clears the choice, and
            // clicking another card replaces it.
            var was = selection.Contains(cardNode);
            selection.Clear();
            if (!was) selection.Add(cardNode);
            UpdateConfirm();
        }

        private void UpdateConfirm() {
            GetNode<Button>("%ConfirmButton").Disabled = mustPick && selection.Count == 0;
        }

        protected override void ConfirmButton() {
            if (mustPick && selection.Count == 0) return;
            // When picking is optional and nothing is chosen, the callback gets null.
            CardDataID? chosen = selection.Count > 0 ? selection.First().Entity.card.data : null;
            // The preview entities are marked destroyed before the callback runs.
            foreach (var node in options) {
                node.Entity.isDestroyed = true;
            }
            onConfirm(chosen);
            HideDeferred();
        }
    }
}
