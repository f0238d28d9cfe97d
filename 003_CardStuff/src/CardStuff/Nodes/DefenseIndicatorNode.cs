/*
 * Extends the default indicator with a plus icon that callers show or hide, and resizes and places
 * that icon whenever the global layout hash or its visibility changes.
 */
using Godot;
using System;
using static Godot.VisualServer;

namespace CardStuff.Nodes
{
    public class DefenseIndicatorNode : DefaultIndicatorNode
    {
        private Control plusIndicator;
        public override void _Ready()
        {
            base._Ready();

            plusIndicator = GetNode<TextureRect>("%PlusIndicator");

            // Making the z index relative ties the icon's layer to the indicator's own, then lifts
            // it by 4 within that.
            CanvasItemSetZAsRelativeToParent(plusIndicator.GetCanvasItem(), true);
            CanvasItemSetZIndex(plusIndicator.GetCanvasItem(), 4);
        }

        public void SetPlusIndicatorVisible(bool visible)
        {
            plusIndicator.Visible = visible;
        }

        public void SetDotIndicatorVisible(bool visible)
        {
        }

        private int invariantHash;

        public override void _Process(float delta)
        {
            base._Process(delta);

            // Visibility is folded into the hash so the layout runs again when the icon is shown
            // after a layout change that happened while it was hidden. For example, PixelartScale
            // 2 and CrispScale 1 give a 20 by 20 icon at (-22, 2).
            int invHash = HashCode.Combine(global::Base.Utils.Invariants.Hash, plusIndicator.Visible);
            if (invariantHash != invHash)
            {
                if (plusIndicator.Visible)
                {
                    plusIndicator.RectSize = new Vector2(10f, 10f) * global::Base.Utils.Invariants.PixelartScale * CrispScale;
                    plusIndicator.RectPosition = new Vector2(-11f, 1f) * global::Base.Utils.Invariants.PixelartScale * CrispScale;
                }

                invariantHash = invHash;
            }
        }
    }
}
