/*
 * Scales a selection frame of four corner sprites and an optional center sprite to the pixel-art
 * scale, rechecking only while the node is visible and Invariants.Hash has changed.
 */
using Godot;

namespace CardStuff.Nodes
{
    [Tool]
    public class UISelectionHoverNode : Control
    {
        /// <summary>
        /// Multiplies PixelartScale; ScaleOverride replaces that product unless it is -1.
        /// </summary>
        public int CrispScale = 1;
        [Export]
        public int ScaleOverride = -1;

        AnimatedSprite center, tl, tr, bl, br;
        int hash = 0;

        public override void _Ready()
        {
            center = GetNode<AnimatedSprite>("%Center");
            tl = GetNode<AnimatedSprite>("%TL");
            tr = GetNode<AnimatedSprite>("%TR");
            bl = GetNode<AnimatedSprite>("%BL");
            br = GetNode<AnimatedSprite>("%BR");

            center.Visible = false;
        }

        public void SetGreyedOut(bool grey)
        {
            Modulate = grey ? new Color(1, 1, 1, 0.5f) : Colors.White;
        }

        /// <summary>
        /// A null name hides the center sprite; any other name sets its animation and shows it.
        /// </summary>
        public void SetCenter(string name)
        {
            if (name != null)
            {
                center.Animation = name;
                center.Visible = true;
            }
            else
            {
                center.Visible = false;
            }
        }

        public override void _Process(float delta)
        {
            if (Visible)
            {
                // The hash is only refreshed here, so a change made while the node is hidden is
                // applied on the first frame it is shown again.
                if (hash != global::Base.Utils.Invariants.Hash)
                {
                    int scale = ScaleOverride != -1 ? ScaleOverride : (CrispScale * global::Base.Utils.Invariants.PixelartScale);
                    center.Scale = new Vector2(scale, scale);
                    tl.Scale = new Vector2(scale, scale);
                    tr.Scale = new Vector2(scale, scale);
                    bl.Scale = new Vector2(scale, scale);
                    br.Scale = new Vector2(scale, scale);

                    hash = global::Base.Utils.Invariants.Hash;
                }
            }
        }
    }
}
