/*
 * Keeps the four corner textures at a minimum size of 34 times PixelartScale, redoing this only
 * while visible and when Invariants.Hash differs from the stored value; with PixelartScale 3 each
 * corner gets 102 by 102.
 */
using Godot;

namespace CardStuff.Nodes
{
    [Tool]
    public class UISelectionPickNode : Control
    {
        int hash = 1;
        TextureRect tl, tr, bl, br;

        public override void _Ready()
        {
            tl = GetNode<TextureRect>("%TL");
            tr = GetNode<TextureRect>("%TR");
            bl = GetNode<TextureRect>("%BL");
            br = GetNode<TextureRect>("%BR");
        }

        public override void _Process(float delta)
        {
            if (Visible)
            {
                if (hash != global::Base.Utils.Invariants.Hash)
                {
                    var size = new Vector2(global::Base.Utils.Invariants.PixelartScale, global::Base.Utils.Invariants.PixelartScale) * 34;
                    tl.RectMinSize = size;
                    tr.RectMinSize = size;
                    bl.RectMinSize = size;
                    br.RectMinSize = size;

                    hash = global::Base.Utils.Invariants.Hash;
                }
            }
        }
    }
}
