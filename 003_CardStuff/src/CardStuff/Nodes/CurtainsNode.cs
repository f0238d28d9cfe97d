/*
 * Animates four edge rectangles that close over the screen or open away from it. SetTargetOpen
 * picks the end state, the duration in physics ticks, a screen point and a mode. _Process then
 * steps a progress value each frame from its current value toward 0 (open) or 1 (closed) and turns
 * that value into anchors. In Shutter mode the four rectangles converge on the given point; in
 * SwipeLeft a single side panel slides across. IsMoving lets callers wait until progress reaches
 * its target.
 */
using Base.Utils;
using Godot;
using static Godot.VisualServer;

namespace CardStuff.Nodes
{
    public class CurtainsNode : Control
	{
        public enum Mode
        {
            Shutter,
            SwipeLeft,
        }
        private ColorRect left;
        private ColorRect right;
        private ColorRect top;
        private ColorRect bottom;

        private Vector2 targetScreenPosition;
        private Mode mode;

        public override void _Ready()
        {
            left = GetNode<ColorRect>("%Left");
            right = GetNode<ColorRect>("%Right");
            top = GetNode<ColorRect>("%Top");
            bottom = GetNode<ColorRect>("%Bottom");

            left.Visible = right.Visible = top.Visible = bottom.Visible = true;

            CanvasItemSetZIndex(GetCanvasItem(), 1000);
        }

        internal void SetTargetOpen(bool open, Vector2 targetScreenPosition, int numTicks, Mode mode = Mode.Shutter)
        {
            target = open ? 0f : 1f;
            // Speed is in progress units per second, worked out from numTicks ticks at
            // IterationsPerSecond ticks per second. For example, 30 ticks at 60 per second gives
            // speed 2, so a full change of 1 takes half a second.
            speed = 1f / ((float)numTicks / Engine.IterationsPerSecond);
            this.targetScreenPosition = targetScreenPosition;
            this.mode = mode;
        }

        /// <summary>
        /// Exact float comparison works here because _Process snaps current onto target once the
        /// two are within 0.001.
        /// </summary>
        public bool IsMoving => current != target;

        private float target = 1f;
        private float current = 1f;
        private float speed = 1f;
        public override void _Process(float delta)
        {
            float diff = target - current;
            float absDiff = Mathf.Abs(diff);
            if (absDiff <= 0.001f)
            {
                current = target;
            }
            else
            {
                // The clamp keeps a step from overshooting target, so current always stays between
                // its starting value and target.
                current += Mathf.Clamp(Mathf.Sign(diff) * delta * speed, -absDiff, absDiff);
            }

            bool visible = current >= 0;

            left.Visible = right.Visible = top.Visible = bottom.Visible = visible;
            if (visible)
            {
                switch (mode)
                {
                    case Mode.Shutter:
                        // Anchors are fractions of the screen, so the target point is converted to
                        // that 0 to 1 range.
                        Vector2 targetPosition = targetScreenPosition / Invariants.SizeScreen;

                        float cur = EasingFunction.EaseInOutExpo(0, 1f, current);
                        // At eased progress 0 each rectangle has zero extent at its own edge; at 1
                        // all four inner edges meet at the target point. For example, a target at
                        // screen centre with eased value 0.5 gives left spanning 0 to 0.25 and
                        // right spanning 0.75 to 1.
                        left.AnchorRight = Mathf.RangeLerp(cur, 0, 1, 0, targetPosition.x);
                        right.AnchorLeft = Mathf.RangeLerp(cur, 0, 1, 1, targetPosition.x);
                        top.AnchorBottom = Mathf.RangeLerp(cur, 0, 1, 0, targetPosition.y);
                        bottom.AnchorTop = Mathf.RangeLerp(cur, 0, 1, 1, targetPosition.y);
                        break;
                    case Mode.SwipeLeft:
                        // All four are collapsed first so that only the one panel set below can
                        // show.
                        left.AnchorRight = 0;
                        right.AnchorLeft = 1;
                        top.AnchorBottom = 0;
                        bottom.AnchorTop = 1;
                        
                        // Closing grows the right panel leftward from the right edge. Opening
                        // shrinks the left panel back toward the left edge, so in both directions
                        // the cover moves from right to left.
                        if (target > 0)
                        {
                            float cur2 = EasingFunction.EaseInOutExpo(0, 1f, current);
                            right.AnchorLeft = 1 - cur2;
                        }
                        else
                        {
                            float cur2 = EasingFunction.EaseInOutExpo(0, 1f, current);
                            left.AnchorRight = cur2;
                        }
                        break;
                }
            }
        }
    }
}
