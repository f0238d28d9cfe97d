/*
 * Scales its own rect by ScaleFactor and shrinks its anchors by the same factor, so the scaled
 * control still covers its parent. It grows either downward from the top-left or upward from the
 * bottom-left. It also runs in the editor and reapplies only when ScaleFactor, GrowDirectionDown
 * or RectSize change.
 */
using System;
using Godot;

namespace CardStuff.Nodes
{
    [Tool]
    public class ScalableNinepatchWrapperNode : Control
    {
        [Export] public float ScaleFactor = 1;
        [Export] public bool GrowDirectionDown = true;

        private int hash;

        public override void _Ready()
        {
        }

        public override void _Process(float delta)
        {
            int newHash = HashCode.Combine(ScaleFactor, GrowDirectionDown, RectSize);
            if (hash != newHash)
            {
                float mult = ScaleFactor;

                if (GrowDirectionDown)
                {
                    AnchorLeft = 0;
                    AnchorTop = 0;
                    AnchorRight = 1f / mult;
                    AnchorBottom = 1f / mult;
                    RectPivotOffset = new Vector2(0, 0);
                }
                else
                {
                    AnchorLeft = 0;
                    AnchorRight = 1f / mult;
                    AnchorBottom = 1;
                    // Example: ScaleFactor 2 gives anchors top 0.5, bottom 1 and right 0.5. With
                    // the pivot on the bottom edge, the 2x scale stretches the control up to the
                    // parent's top.
                    AnchorTop = 1f - 1f / mult;

                    RectPivotOffset = new Vector2(0, RectSize.y);
                }

                RectScale = new Vector2(mult, mult);

                hash = newHash;
            }
        }
    }
}
