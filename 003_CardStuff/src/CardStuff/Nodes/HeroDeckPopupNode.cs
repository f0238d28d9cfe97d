/*
 * Shows a modal panel with the hero's deck in card grids: an on-board group, an in-deck group and
 * an original deck, with two checkboxes that switch between the current and original views.
 * OnBeforeOpen must run before the popup is used, since keyboard inspection relies on the focus
 * helper it stores. While the panel is visible, the input handlers consume navigation and cancel
 * actions, open an inspection popup for the focused card and keep the focused card scrolled into
 * view. After each change of the global invariants, _Process redoes sizes, column counts, spacing
 * and focus neighbours over two frames.
 */
using Base;
using Base.Utils;
using CardStuff.Utils;
using Godot;
using static Base.Utils.Invariants;

namespace CardStuff.Nodes
{
    public class HeroDeckPopupNode : PopupPanel
    {
        CardFocusHelper cardFocusHelper;
        int hash = 0;
        int numInvariantUpdates = 0;

        public override void _Ready()
        {
            base._Ready();
            GetNode<Button>("%CloseButton").Connect("pressed", this, "ClickOnCloseButton");
            // Both checkboxes call the same handler with a bound flag: true selects the original
            // deck, false the current one.
            GetNode<Button>("%OriginalCheckbox").Connect("pressed", this, "ClickOnDeckSwitchCheckbox", SignalUtils.BindParams(true));
            GetNode<Button>("%CurrentCheckbox").Connect("pressed", this, "ClickOnDeckSwitchCheckbox", SignalUtils.BindParams(false));

            // A z-index of 100 keeps the popup's canvas item above content with a lower z-index.
            VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 100);
        }

        public void OnBeforeOpen(bool deckSwitcherVisible, CardFocusHelper cardFocusHelper)
        {
            this.cardFocusHelper = cardFocusHelper;
            GetNode<Control>("%DeckSwitcher").Visible = deckSwitcherVisible;
        }

        public override void _UnhandledInput(InputEvent @event)
        {
            if (Visible)
            {
                if (@event.IsActionReleased("ui_accept") || @event.IsActionReleased("ui_inspect"))
                {
                    AcceptEvent();
                    if (GetFocusOwner() is Control c)
                    {
                        if (c is CardNode cNode)
                        {
                            // Only a focused CardNode opens an inspection popup; other focused
                            // controls just consume the event.
                            cardFocusHelper.OpenPopup(cNode.Entity);
                        }
                    }
                }
                else if (@event.IsActionReleased("ui_hero_deck"))
                {
                    AcceptEvent();
                    // The action that opens the hero deck also closes it, so the same key toggles
                    // the popup.
                    ClickOnCloseButton();
                }
                else if (@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right")
                    || @event.IsActionReleased("ui_up") || @event.IsActionReleased("ui_down"))
                {
                    // Directional and cancel releases are marked handled here, so they stop at the
                    // popup rather than reaching other unhandled-input listeners.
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
                // The platform's go-back request, for example the Android back button, closes the
                // popup only while it is showing.
                if (what == MainLoop.NotificationWmGoBackRequest)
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
                    // Runs in _Input, after focus has moved on the release, and scrolls the
                    // container so the newly focused card is visible.
                    GetNode<ScrollContainer>("%ScrollContainer").EnsureControlVisible(GetFocusOwner());
                }
            }
        }

        public override void _Process(float delta)
        {
            base._Process(delta);

            if (Visible)
            {
                // The on-board section and its label are hidden whenever that grid has no
                // children.
                bool noneInDeck = GetNode<GridContainer>("%OnBoard").GetChildCount() == 0;

                GetNode<Control>("%OnBoardContainer").Visible = !noneInDeck;
                GetNode<Control>("%InDeckLabel").Visible = !noneInDeck;

                if (hash != Invariants.Hash)
                {
                    // Two layout passes, so the second uses sizes the engine updated after the
                    // first.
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

        void InvariantsWereUpdated()
        {
            this.SetMarginsAndAnchorsToFullRect();

            int numcolumns;
            if (PortraitMode)
            {
                // Portrait sizing is 3.5 card widths by 4.6 card heights with four columns.
                // Landscape is 4.5 card widths wide, with the panel 30 pixels shorter than the
                // screen, and five columns.
                GetNode<Control>("%Margin").GetParent<Control>().RectMinSize = new Vector2((int)(CardSizeScreen.x * 3.5f), (int)(CardSizeScreen.y * 4.6f));
                numcolumns = 4;
            }
            else
            {
                GetNode<Control>("%Margin").GetParent<Control>().RectMinSize = new Vector2((int)(CardSizeScreen.x * 4.5f), 0);
                GetNode<Control>("%PanelContainer").RectMinSize = new Vector2(0, SizeScreen.y - 30);
                numcolumns = 5;
            }
            // All three grids share one column count so the focus neighbours set below match every
            // grid.
            GetNode<GridContainer>("%OriginalDeck").Columns = GetNode<GridContainer>("%InDeck").Columns = GetNode<GridContainer>("%OnBoard").Columns = numcolumns;
            
            // Card spacing is 8 in portrait and 16 in landscape.
            CardGridUtils.SetGridSeparations(this, "%InDeck", "%Margin", PortraitMode ? 8 : 16);
            CardGridUtils.SetGridSeparations(this, "%OnBoard", "%Margin", PortraitMode ? 8 : 16);
            CardGridUtils.SetGridSeparations(this, "%OriginalDeck", "%Margin", PortraitMode ? 8 : 16);

            CardGridUtils.SetFocusNeighbors(GetNode<GridContainer>("%InDeck"), numcolumns);
            CardGridUtils.SetFocusNeighbors(GetNode<GridContainer>("%OnBoard"), numcolumns);
            CardGridUtils.SetFocusNeighbors(GetNode<GridContainer>("%OriginalDeck"), numcolumns);

        }

        void ClickOnCloseButton()
        {
            // Hide runs deferred, after the current input or signal callback has finished.
            CallDeferred("ClosePopup");
        }

        void ClosePopup()
        {
            Hide();
        }

        void ClickOnDeckSwitchCheckbox(bool original)
        {
            // The two checkboxes act as a pair: exactly one view and one checkbox end up active.
            if (original)
            {
                GetNode<Control>("%Current").Visible = false;
                GetNode<Control>("%Original").Visible = true;

                GetNode<Button>("%OriginalCheckbox").Pressed = true;
                GetNode<Button>("%CurrentCheckbox").Pressed = false;
            }
            else
            {
                GetNode<Control>("%Current").Visible = true;
                GetNode<Control>("%Original").Visible = false;

                GetNode<Button>("%OriginalCheckbox").Pressed = false;
                GetNode<Button>("%CurrentCheckbox").Pressed = true;
            }
        }
    }
}
