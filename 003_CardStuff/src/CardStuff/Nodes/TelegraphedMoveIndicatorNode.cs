/*
 * Shows an arrow for a telegraphed move from a board cell toward its neighbour in a given
 * direction. Set stores the move and picks the straight or diagonal texture. _Process places the
 * arrow halfway between the two cells' screen positions and rotates it to the direction, rerunning
 * only when Invariants.Hash changes.
 */
using Base.Board;
using Base.Utils;
using Godot;

namespace CardStuff.Nodes
{
    public class TelegraphedMoveIndicatorNode : Control
    {
        private BoardLocation from;
        private BoardDirection dir;

        private int hash;

        public override void _Ready()
        {
            VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 1);
        }

        public void Set(BoardLocation from, BoardDirection dir)
        {
            this.from = from;
            this.dir = dir;

            GetNode<TextureRect>("%Arrow").Texture = dir.IsDiagonal()
                ? ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/indicatorTelegraphedMoveDiagonal.tres")
                : ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/indicatorTelegraphedMove.tres");
        }

        public override void _Process(float delta)
        {
            if (hash != Invariants.Hash)
            {
                Vector2 startPos = ScreenPositionUtils.CalculateBoardPositionScreen(from);
                Vector2 endPos = ScreenPositionUtils.CalculateBoardPositionScreen(from + dir);

                // Example: cells at (100, 200) and (164, 200) put the arrow at (132, 200).
                RectPosition = (startPos + endPos) / 2;
                // Diagonal directions get an extra 45 degrees on top of the direction's rotation.
                RectRotation = Mathf.Rad2Deg(dir.ToRotation() + (dir.IsDiagonal() ? Mathf.Pi / 4 : 0));
                // The arrow is 13 pixel-art pixels square, e.g. 52 by 52 at PixelartScale 4.
                GetNode<TextureRect>("%Arrow").RectMinSize = new Vector2(
                    Invariants.PixelartScale * 13,
                    Invariants.PixelartScale * 13);

                hash = Invariants.Hash;
            }
        }
    }
}
