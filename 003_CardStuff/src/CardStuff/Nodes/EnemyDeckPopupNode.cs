/*
 * A full-screen popup that lists cards in two grids, one for cards in the deck and one for cards
 * on the board, laid out according to the global invariants. Callers pass a CardFocusHelper
 * through OnBeforeOpen. The popup uses it to open detail for the focused card when the player
 * accepts or inspects. While the popup is visible it consumes unhandled navigation and cancel
 * input so nothing beneath reacts, and the monster deck action or a back request closes it through
 * a deferred call.
 */
using Base.Utils;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Nodes
{
    public class EnemyDeckPopupNode : PopupPanel
    {
        private CardFocusHelper cardFocusHelper;

        public override void _Ready()
        {
            base._Ready();

            GetNode<Button>("%CloseButton").Connect("pressed", this, nameof(ClickOnCloseButton));

            VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 100);
        }

        /// <summary>
        /// This must run before the first accept or inspect while the popup is open, because
        /// _UnhandledInput calls cardFocusHelper without a null check.
        /// </summary>
        public void OnBeforeOpen(CardFocusHelper cardFocusHelper)
        {
            this.cardFocusHelper = cardFocusHelper;
        }

        public override void _UnhandledInput(InputEvent @event)
        {
            if (Visible)
            {
                if (@event.IsActionReleased("ui_accept") || @event.IsActionReleased("ui_inspect"))
                {
                    // AcceptEvent marks the input as handled so no other node reacts to it.
                    AcceptEvent();

                    Control focusedNode = GetFocusOwner();
                    // Only card nodes open detail; focus on any other control, or no focus at all,
                    // just consumes the input.
                    if (focusedNode != null && focusedNode is CardNode cardNode)
                    {
                        cardFocusHelper.OpenPopup(cardNode.Entity);
                    }
                }
                else if (@event.IsActionReleased("ui_monster_deck"))
                {
                    AcceptEvent();

                    ClickOnCloseButton();
                }
                else if (@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right")
                    || @event.IsActionReleased("ui_up") || @event.IsActionReleased("ui_down"))
                {
                    // Arrow releases are swallowed here. Scrolling is done in _Input, which runs
                    // before unhandled input.
                    AcceptEvent();
                }
                else if (@event.IsActionReleased("ui_cancel"))
                {
                    AcceptEvent();
                }
            }
        }

        public override void _Notification(int what)
        {
            if (Visible)
            {
                // The go-back request is sent on platforms that have a system back button.
                if (what == NotificationWmGoBackRequest)
                {
                    ClickOnCloseButton();
                }
            }
        }

        public override void _Input(InputEvent @event)
        {
            base._Input(@event);

            if (@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right")
                   || @event.IsActionReleased("ui_up") || @event.IsActionReleased("ui_down"))
            {
                if (IsVisibleInTree())
                {
                    // Keeps the newly focused card inside the visible scroll area after keyboard
                    // or pad navigation.
                    GetNode<ScrollContainer>("%ScrollContainer").EnsureControlVisible(GetFocusOwner());
                }
            }
        }

        private int hash;
        private int numInvariantUpdates = 0;
        public override void _Process(float delta)
        {
            base._Process(delta);

            if (Visible)
            {
                if (hash != Invariants.Hash)
                {
                    // A change runs the layout on this frame and the next one. Hidden frames do
                    // not consume the change, since hash is only updated while the popup is
                    // visible, so it lays itself out again when next shown.
                    numInvariantUpdates = 2;

                    hash = Invariants.Hash;
                }

                if (numInvariantUpdates > 0)
                {
                    InvariantsWereUpdated();
                    numInvariantUpdates--;
                }
            }
        }

        private void InvariantsWereUpdated()
        {
            this.SetMarginsAndAnchorsToFullRect();
            int columns;
            // Portrait uses 4 columns and a minimum area of 3.5 by 4.6 cards. Landscape uses 5
            // columns, 4.5 cards of width, and a panel 30 pixels shorter than the screen.
            if (Invariants.PortraitMode)
            {
                GetNode("%Margin").GetParent<Control>().RectMinSize = new Vector2(((int)(Invariants.CardSizeScreen.x * 3.5f)), ((int)(Invariants.CardSizeScreen.y * 4.6f)));

                columns = 4;
            }
            else
            {

                GetNode("%Margin").GetParent<Control>().RectMinSize = new Vector2(((int)(Invariants.CardSizeScreen.x * 4.5f)), 0);
                GetNode<Control>("%PanelContainer").RectMinSize = new Vector2(0, Invariants.SizeScreen.y - 30);

                columns = 5;
            }

            // Both grids get one column count, and the same count is passed to SetFocusNeighbors
            // below.
            GetNode<GridContainer>("%InDeck").Columns = GetNode<GridContainer>("%OnBoard").Columns = columns;

            CardGridUtils.SetGridSeparations(this, "%InDeck", "%Margin", Invariants.PortraitMode ? 8 : 16);
            CardGridUtils.SetGridSeparations(this, "%OnBoard", "%Margin", Invariants.PortraitMode ? 8 : 16);
            
            CardGridUtils.SetFocusNeighbors(GetNode<GridContainer>("%InDeck"), columns);
            CardGridUtils.SetFocusNeighbors(GetNode<GridContainer>("%OnBoard"), columns);
        }

        private void ClickOnCloseButton()
        {
            // Hiding is deferred to idle time, after the current input or notification handling
            // has finished.
            CallDeferred(nameof(ClosePopup));
        }


        private void ClosePopup()
        {
            Hide();
        }
    }
}
