/*
 * Lays out cards in a grid inside a scroll container, choosing the column count from Size and
 * screen orientation. Widths, spacing and focus neighbours are recomputed whenever Invariants.Hash
 * changes. Cards in the first row get focusNeighborTop as their upward focus target, both when
 * added and on each relayout. Directional key releases scroll the focused control into view.
 */
using System;
using System.Collections.Generic;
using Base.Utils;
using CardStuff.Utils;
using Godot;
using Newtonsoft.Json;
using NodePath = Godot.NodePath;

namespace CardStuff.Nodes
{
    public class ScrollableCardGridNode : ScrollContainer
    {
        [Export] public ScrollableCardGridSize Size;

        internal int Columns => cardGrid.Columns;

        private NodePath focusNeighborTop = new NodePath();

        private int hash;
        private GridContainer cardGrid;

        public override void _Ready()
        {
            base._Ready();
            cardGrid = GetNode<GridContainer>("%CardGrid");
        }

        public override void _Process(float delta)
        {
            int newHash = Invariants.Hash;
            if (hash != newHash)
            {
                // Large gives 6 columns in landscape and 4 in portrait; Small gives 4 and 3. Any
                // other Size value throws.
                int numColumns = Size switch
                {
                    ScrollableCardGridSize.Large => Invariants.PortraitMode ? 4 : 6,
                    ScrollableCardGridSize.Small => Invariants.PortraitMode ? 3 : 4,
                    _ => throw new NotImplementedException()
                };

                cardGrid.Columns = numColumns;

                int cardGap = Invariants.PortraitMode ? 8 : 16;
                // Minimum width is the width of every card plus one gap between each pair. For
                // example, 6 columns with gap 16 and card width 100 give 600 + 80 = 680.
                cardGrid.RectMinSize = new Vector2((int)(Invariants.CardSizeScreen.x * numColumns + cardGap * (numColumns - 1)),
                    0);
                CardGridUtils.SetGridSeparations(this, "%CardGrid", "%GridMargin", cardGap);

                CardGridUtils.SetFocusNeighbors(cardGrid, numColumns);

                // i / Columns == 0 holds only while i < Columns, so only the first row gets the
                // top neighbour.
                for (int i = 0; i < cardGrid.GetChildCount() && i / cardGrid.Columns == 0; i++)
                    if (cardGrid.GetChild(i) is Control child)
                        child.FocusNeighbourTop = focusNeighborTop;

                hash = newHash;
            }
        }

        public override void _Input(InputEvent @event)
        {
            base._Input(@event);

            if (@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right") ||
                @event.IsActionReleased("ui_up") || @event.IsActionReleased("ui_down"))
            {
                // Skipped when the grid or an ancestor is hidden, so a hidden grid does not
                // scroll.
                if (IsVisibleInTree())
                    EnsureControlVisible(GetFocusOwner());
            }
        }

        internal void AddCard(Control node)
        {
            cardGrid.AddChild(node);
            // A new card gets the top neighbour here only while the child count stays at most
            // Columns.
            if (cardGrid.GetChildCount() <= cardGrid.Columns)
                node.FocusNeighbourTop = focusNeighborTop;
        }

        internal IEnumerable<CardNode> GetCards()
        {
            return cardGrid.GetChildren<CardNode>();
        }

        internal void ClearCards()
        {
            foreach (object node in GetNode<Godot.Node>("%CardGrid").GetChildren())
                if (node is Godot.Control child)
                    child.Free();
        }

        internal void SetFocusNeighbourTop(Control control)
        {
            // Forces the next _Process to relayout, which applies the new path to the first-row
            // cards already in the grid.
            hash = -1;
            focusNeighborTop = control.GetPath();
        }
    }
}
