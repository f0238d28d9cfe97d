/*
 * Base for popups that show a scrollable grid of cards to choose from. Cards are built with
 * BuildAndAddCard, and subclasses decide what a selection does (SelectCard) and what confirming
 * does (ConfirmButton). A mouse press counts as a pick only if the left button is released without
 * the pointer moving more than a third of a card width from where it was pressed. On each visible
 * frame, every option in the selection gets glow and sparkle. After the invariants hash changes,
 * the popup is fitted to the board border for 20 frames. HideDeferred closes the popup on a
 * deferred call.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Utils;
using CardStuff.Utils;
using Entitas;
using Godot;

namespace CardStuff.Nodes {
    public abstract class BaseCardVendorPopupNode : BaseIngamePopupNode {
        private ScrollableCardGridNode cardContainer;
        /// <summary>
        /// Cards that can be picked with the keyboard and that get the selection highlight.
        /// BuildAndAddCard does not add to this list, so subclasses must add the cards they build.
        /// </summary>
        protected IList<CardNode> options = new List<CardNode>();
        /// <summary>
        /// Always a subset of options, edited by the SelectCard overrides. Membership is the only
        /// thing that drives the highlight.
        /// </summary>
        protected ISet<CardNode> selection = new HashSet<CardNode>();

        private int hash;
        private int numInvariantUpdates;

        /// <summary>
        /// Set by a left press on a card. Cleared by the release, or once the pointer moves past
        /// the drag threshold, which makes a dragging gesture select nothing.
        /// </summary>
        private bool pressed = false;
        private Vector2 pressedPosition = new(0, 0);
        protected CardFocusHelper rightClickCardFocusHelper;

        public override void _Ready() {
            base._Ready();

            // The handler is found by name, so renaming ConfirmButton breaks the button.
            GetNode<Button>("%ConfirmButton").Connect("pressed", this, "ConfirmButton");

            context = Contexts.sharedInstance.game;
            cardContainer = GetNode<ScrollableCardGridNode>("%Cards");

            // Must exist before BuildAndAddCard binds cards to it and before _Process calls
            // Update, so _Ready has to run first.
            rightClickCardFocusHelper = new CardFocusHelper(GetTree().CurrentScene, CardFocusHelper.EnteringMode.RightClickOrLongTap);
        }

        /// <summary>
        /// Clears the grid and both collections, so each opening starts with no cards and no
        /// selection.
        /// </summary>
        public override void BeforeOpen() {
            cardContainer.ClearCards();
            options.Clear();
            selection.Clear();
        }

        public override void _Process(float delta) {
            base._Process(delta);

            if (Visible) {
                rightClickCardFocusHelper.Update();

                foreach (CardNode node in options) {
                    var sel = selection.Contains(node);
                    node.ForceInteractibleGlow = sel;
                    node.ForceSparkle = sel;
                }

                int newHash = Invariants.Hash;
                if (hash != newHash) {
                    // The popup is fitted again for 20 frames in a row after each change, not just
                    // once.
                    numInvariantUpdates = 20;

                    hash = newHash;
                }
                if (numInvariantUpdates > 0) {
                    InvariantsWereUpdated();

                    numInvariantUpdates--;
                }
            }
        }

        public override void _UnhandledInput(InputEvent @event) {
            if (Visible) {
                if (@event.IsActionReleased("ui_accept")) {
                    var owner = GetFocusOwner();
                    // GetFocusOwner can return any control. The Contains check allows only option
                    // cards, so the cast to CardNode cannot produce null here.
                    if (owner != null && options.Contains(owner)) {
                        SelectCard(owner as CardNode);
                    }
                    // The accept release is consumed even when no option has focus.
                    AcceptEvent();
                } else if (@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right") || @event.IsActionReleased("ui_up") || @event.IsActionReleased("ui_down")) {
                    // Releases of the direction keys are also consumed while the popup is visible,
                    // so other unhandled-input handlers never receive them.
                    AcceptEvent();
                }
            }
        }

        protected CardNode BuildAndAddCard(GameEntity cardEntity) {
            // Loads the card scene on each call and sets the card up for display in the grid: face
            // up, with position and scale not taken from the entity.
            CardNode node = ((PackedScene)ResourceLoader.Load("res://scenes/card.tscn")).Instance<CardNode>();
            node.PositionControlledByEntity = false;
            node.ForceFlippedUp = true;
            node.ScaleControlledByEntity = false;
            node.ForceBlueInteractibleGlow = true;
            node.ForceSelectionInteractionType = Core.Card.InteractionType.None;

            node.FocusMode = Control.FocusModeEnum.All;

            node.Link(cardEntity, context);
            // Pass lets the input catcher handle mouse events and also forwards them to its parent
            // controls.
            node.GetNode<Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;

            rightClickCardFocusHelper.Bind(node, cardEntity);

            // The node is bound as an extra argument, which matches the (InputEvent, CardNode)
            // signature of SelectCardByMouse. Both handlers are looked up by name.
            node.GetNode<Control>("%InputCatcher").Connect("gui_input", this, "SelectCardByMouse", SignalUtils.BindParams(node));
            node.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, "MouseEnteredOnGridCard", SignalUtils.BindParams(node));

            cardContainer.AddCard(node);
            return node;
        }

        protected void AddNonCard(Control n) {
            cardContainer.AddCard(n);
        }

        protected void MouseEnteredOnGridCard(CardNode node) {
            node.GrabFocus();
        }

        protected void SelectCardByMouse(InputEvent ie, CardNode cardNode) {
            if (ie is InputEventMouseMotion motion) {
                // For example, a card 120 pixels wide on screen gives a 40-pixel threshold; moving
                // further than that cancels the press.
                float threshold = Invariants.CardSizeScreen.x / 3;
                if (pressed) {
                    if (motion.GlobalPosition.DistanceTo(pressedPosition) > threshold) {
                        pressed = false;
                    }
                }
            } else if (ie is InputEventMouseButton button) {
                if (button.ButtonIndex == (int)ButtonList.Left) {
                    if (button.Pressed) {
                        pressed = true;
                        pressedPosition = button.GlobalPosition;
                    } else if (pressed) {
                        SelectCard(cardNode);
                        pressed = false;
                    }
                }
            }
        }

        protected abstract void ConfirmButton();

        protected abstract void SelectCard(CardNode cardNode);

        private void InvariantsWereUpdated() {
            // Right and bottom get the negated gap between the border and the viewport edge. For
            // example, a viewport 1000 wide with the border at x 100 and 800 wide gives -100. root
            // must already have been set through Init.
            var boardBorder = root.GetNode<Control>("%BoardBorder");
            SceneUtils.SetMargins(this, boardBorder.RectPosition.x, -(root.GetViewportRect().Size.x - boardBorder.RectPosition.x - boardBorder.RectSize.x), boardBorder.RectPosition.y, -(root.GetViewportRect().Size.y - boardBorder.RectPosition.y - boardBorder.RectSize.y));
        }

        /// <summary>
        /// Called by name through CallDeferred. The node is detached from its parent before
        /// QueueFree.
        /// </summary>
        private void Close() {
            Hide();

            Node parent = GetParent();
            if (parent != null) {
                parent.RemoveChild(this);
            }
            QueueFree();
        }

        protected void HideDeferred() {
            // Deferring the call runs Close at idle time, after the current callback (such as a
            // selection or input handler) has returned.
            CallDeferred("Close");
        }
    }
}
