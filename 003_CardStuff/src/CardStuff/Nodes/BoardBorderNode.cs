/*
 * Draws a nine-patch frame behind the board and keeps its rectangle in step with the board layout.
 * _Process recomputes position and size only when Invariants.Hash differs from the last value
 * applied, then requests a redraw. _Draw stretches the border texture over the current size, with
 * 20-pixel borders scaled by PixelartScale.
 */
using Base.Board;
using Base.Utils;
using Godot;

// ReSharper disable InconsistentNaming

namespace CardStuff.Nodes
{
    public class BoardBorderNode : Control
    {
        private AtlasTexture ninepatchTex;
        public AtlasTexture highlightSpotTex;
        private int hash;

        public override void _Ready()
        {
            ninepatchTex = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardBorder.tres");
            highlightSpotTex = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardBorderLocationHighlight.tres");
        }

        public override void _Process(float delta)
        {
            if (Invariants.Hash != hash)
            {
                // Starts half a card and half a margin before the centre of location (0, 0), then
                // moves further out by the left and top board margins.
                RectPosition = ScreenPositionUtils.CalculateBoardPositionScreen(BoardLocation.Create(0, 0))
                               - Invariants.CardSizeScreen / 2
                               - Invariants.CardMarginScreen / 2
                               - new Vector2(Invariants.BoardMarginScreen.L, Invariants.BoardMarginScreen.T);
                // Five cells of card plus margin across and down, plus the board margins on both
                // sides of each axis.
                RectSize = (Invariants.CardSizeScreen + Invariants.CardMarginScreen) * 5
                           + new Vector2(
                               Invariants.BoardMarginScreen.L + Invariants.BoardMarginScreen.R,
                               Invariants.BoardMarginScreen.T + Invariants.BoardMarginScreen.B
                           );
                Update();
                hash = Invariants.Hash;
            }
        }

        public override void _Draw()
        {
            // Constants
            var s = Invariants.PixelartScale;
            var o = new Vector2(0, 0);
            const int pad = 20;

            // BG
            DrawSetTransform(o, 0, Vector2.One);
            this.DrawNinePatch(ninepatchTex, RectSize.x, RectSize.y, s, pad, pad, pad, pad);
        }
    }
}
