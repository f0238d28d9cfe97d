/*
 * Lists every entity in the Choose card area, sorting each card widget into the Gear, Monsters or
 * Base grid, and reports a pick through the callback stored by Open. Populate clears the grids
 * before refilling them. Open must run before any pick, since picks call the stored callback. A
 * pick is a left-button release that stays within a third of a card width of its press, or
 * ui_accept on the focused card. Hovering a card focuses it, and the go-back notification or
 * ui_cancel hides the popup.
 */
using System.Linq;
using System;
using Godot;
using Base.Card;
using Base.Utils;
using Core.Card;
using CardStuff.Utils;

namespace CardStuff.Nodes {
	/**
	 * This node shows a card selector.
	 * 
	 * Most callers will use DungeonRunsModel / HeroMode.GetCardSelectorCards()
	 * to acquire the set of cards for the selector.
	 */
	public class CardSelectorNode : PopupPanel {
		private Vector2 pressedPosition = new Vector2(0, 0);
		private Action<CardDataID> onChooseCard;

		private int hash;
		private int uiUpdate;
		private bool pressed = false;
		protected CardFocusHelper rightClickCardFocusHelper;

		public override void _Ready() {
			this.rightClickCardFocusHelper = new CardFocusHelper(this.GetTree().CurrentScene, CardFocusHelper.EnteringMode.RightClickOrLongTap, true, false, true);
			// Makes the tab bar the upward focus neighbour of each grid, so moving up from a grid
			// reaches the tabs.
			this.GetNode<ScrollableCardGridNode>("%Base").SetFocusNeighbourTop(this.GetNode<Control>("%TabContainer"));
			this.GetNode<ScrollableCardGridNode>("%Gear").SetFocusNeighbourTop(this.GetNode<Control>("%TabContainer"));
			this.GetNode<ScrollableCardGridNode>("%Monsters").SetFocusNeighbourTop(this.GetNode<Control>("%TabContainer"));
		}

		public void Populate(GameContext context) {
			var scene = (PackedScene)ResourceLoader.Load("res://scenes/card.tscn");

			// Reset cards from a previous call
			this.GetNode<ScrollableCardGridNode>("%Base").ClearCards();
			this.GetNode<ScrollableCardGridNode>("%Gear").ClearCards();
			this.GetNode<ScrollableCardGridNode>("%Monsters").ClearCards();

			foreach (var e in context._GetCardsWithCardArea(CardArea.Choose).Cast<GameEntity>()) {
				var container = scene.Instance<CardNode>();
				container.PositionControlledByEntity = false;
				container.ScaleControlledByEntity = false;

				container.GetNode<Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
				container.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCardInSelector), SignalUtils.BindParams(container));
				// The handler is bound to the entity e, which SelectCardFromSelector reads back
				// through w.r.
				container.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(SelectCardFromSelector), SignalUtils.BindParams(new W(e)));
				container.FocusMode = Control.FocusModeEnum.All;
				container.ForceSelectionInteractionType = Core.Card.InteractionType.None;
				rightClickCardFocusHelper.Bind(container, e);

				container.Link(e, context);
				// Hero gear is checked first, so a gear card that is also an enemy goes to Gear.
				if (CardUtils.IsHeroGear(e)) {
					this.GetNode<ScrollableCardGridNode>("%Gear").AddCard(container);
				} else if (e.isEnemy) {
					this.GetNode<ScrollableCardGridNode>("%Monsters").AddCard(container);
				} else {
					this.GetNode<ScrollableCardGridNode>("%Base").AddCard(container);
				}
			}
		}


		internal void Open(Action<CardDataID> onChooseCard) {
			this.onChooseCard = onChooseCard;
			this.PopupCentered();
			// Puts the popup on the UI z-index layer so it draws above the board.
			VisualServer.CanvasItemSetZIndex(GetCanvasItem(), (int)Invariants.VSCanvasItemZIndex.UI);
			this.UpdateInvariantsAndUILayout();
		}

		/// <summary>
		/// Only Open calls this. A change in Invariants.Hash sets uiUpdate to 2, and each call
		/// applies the layout once and decrements it, so the layout is applied on that Open and
		/// again on the next. Portrait example: a 100×140 card gives a minimum size of 350×784.
		/// </summary>
		private void UpdateInvariantsAndUILayout() {
			var newHash = HashCode.Combine(Invariants.Hash);
			if (newHash != hash) {
				uiUpdate = 2;
				hash = newHash;
			}

			if (uiUpdate > 0) {
				this.SetMarginsAndAnchorsToFullRect();
				if (Invariants.PortraitMode) {
					// We have enough space to display half of the card.
					this.GetNode("%MarginContainer").GetParent<Control>().RectMinSize =
						new Vector2((int)(Invariants.CardSizeScreen.x * 3.5f), (int)(Invariants.CardSizeScreen.y * 5.6f));
				} else {
					this.GetNode("%MarginContainer").GetParent<Control>().RectMinSize =
						new Vector2((int)(Invariants.CardSizeScreen.x * 4.5f), (int)(Invariants.SizeScreen.y - 100));
				}
				uiUpdate--;
			}
		}

		protected void SelectCardFromSelector(InputEvent ie, W w) {
			if (ie is InputEventMouseMotion mouseMotion) {
				var cardWidth = Invariants.CardSizeScreen.x / 3.0f;
				if (pressed) {
					// Moving farther than a third of a card width after the press cancels it, so
					// dragging to scroll does not pick a card. For example, a 120 px card allows
					// 40 px.
					if (mouseMotion.GlobalPosition.DistanceTo(this.pressedPosition) > cardWidth) {
						pressed = false;
					}
				}
			} else if (ie is InputEventMouseButton mouseButton) {

				if (mouseButton.ButtonIndex == (int)ButtonList.Left) {
					if (mouseButton.Pressed) {
						pressed = true;
						pressedPosition = mouseButton.GlobalPosition;
					} else {
						// A release with no matching press is ignored.
						if (pressed) {
							var card = (GameEntity)w.r;
							onChooseCard(card.card.data);
							pressed = false;
						}
					}
				}
			}
		}

		public override void _Notification(int what) {
			// Hides on the platform's go-back request, but only while the popup is shown.
			if (this.Visible && what == NotificationWmGoBackRequest) {
				this.Hide();
			}
		}

		public override void _UnhandledInput(InputEvent @event) {
			if (!this.Visible) {
				return;
			}
			if (@event.IsActionReleased("ui_accept")) {
				// Accept acts only when a CardNode holds focus; AcceptEvent then stops further
				// handling of the event.
				if (this.GetFocusOwner() is CardNode card) {
					onChooseCard(card.Entity.card.data);
					this.AcceptEvent();
				}
			} else if (@event.IsActionReleased("ui_cancel")) {
				this.Hide();
			} else if (@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right") || @event.IsActionReleased("ui_up") || @event.IsActionReleased("ui_down")) {
				this.AcceptEvent(); // we see you if you keep holding down the key
			}
		}

		void MouseEnteredOnCardInSelector(CardNode node) {
			node.GrabFocus();
		}
	}
}
