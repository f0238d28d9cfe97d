/*
 * Extends the base indicator with two overlays drawn after the base content: a centred immunity
 * background and a "/max" suffix beside the value text. The setters only request a redraw when
 * their value actually changes.
 */
using Base.Board;
using Base.Utils;
using Godot;
using static Base.Utils.Invariants;

namespace CardStuff.Nodes
{
    public class HealthIndicatorNode : DefaultIndicatorNode
    {
        bool immunity = false;
        AtlasTexture immunityBG;
        /// <summary>
        /// Null hides the suffix; any integer, zero included, is drawn as "/value".
        /// </summary>
        int? maxValue = 0;

        public override void _Ready()
        {
            base._Ready();
            immunityBG = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/indicatorBGImmunity.tres");
        }

        public void SetImmunity(bool i)
        {
            if (immunity != i)
            {
                immunity = i;
                // visualUpdate is the flag from the base class that requests a new draw.
                visualUpdate = true;
            }
        }

        public void SetMaxValue(int? maxValue)
        {
            if (this.maxValue != maxValue)
            {
                this.maxValue = maxValue;
                visualUpdate = true;
            }
        }

        public override void _Draw()
        {
            base._Draw();

            if (immunity)
            {
                Vector2 texSize = new Vector2(24, 24);
                // The 24x24 immunity sprite is scaled by the pixel-art and crisp factors and
                // centred on the control.
                Vector2 scale = new Vector2(PixelartScale * CrispScale, PixelartScale * CrispScale);
                Vector2 pos = RectSize / 2 - (texSize * scale) / 2;
                DrawSetTransform(pos, 0, scale);
                DrawTexture(immunityBG, Vector2.Zero);
            }

            if (maxValue is int max)
            {
                Vector2 scale = visualScale / CrispScale;
                string text = $"/{max}";
                // Starts at the centre, moves right by half the width of the base text, then by 4
                // units right and 10 up, all in drawn scale, so the suffix follows the main
                // number.
                Vector2 pos = RectSize / 2 + font.GetStringSize(this.text) * scale * new Vector2(0.5f, 0) + new Vector2(4, -10) * scale;
                DrawSetTransform(pos, 0, scale);
                DrawString(font, Vector2.Zero, text);
            }
        }
    }
}
