/*
 * Shows up to three queue markers and sizes them to 11 times PixelartScale whenever
 * Invariants.Hash changes, whether or not the node is visible.
 */
using Godot;

namespace CardStuff.Nodes
{
    [Tool]
    public class UISelectionQueuedNode : Control
    {
        int hash = 1;
        TextureRect t1, t2, t3;

        public override void _Ready()
        {
            t1 = GetNode<TextureRect>("%T1");
            t2 = GetNode<TextureRect>("%T2");
            t3 = GetNode<TextureRect>("%T3");
        }

        /// <summary>
        /// Shows the first num markers: 2 shows T1 and T2, 0 or less hides all three, and 3 or more
        /// shows all three.
        /// </summary>
        public void SetNumVisible(int num)
        {
            t1.Visible = num > 0;
            t2.Visible = num > 1;
            t3.Visible = num > 2;
        }

        public override void _Process(float delta)
        {
            if (hash != global::Base.Utils.Invariants.Hash)
            {
                t1.RectMinSize = t2.RectMinSize = t3.RectMinSize = new Vector2(global::Base.Utils.Invariants.PixelartScale, global::Base.Utils.Invariants.PixelartScale) * 11;

                hash = global::Base.Utils.Invariants.Hash;
            }
        }
    }
}
