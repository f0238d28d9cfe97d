/*
 * Draws a speech bubble that sizes itself to its text, reveals the text character by character and
 * frees itself when TTL runs out. _Process resizes the rect, counts TTL down outside the editor
 * and requests a redraw every frame. _Draw paints the nine-patch background, mirrored if flipped,
 * and then the revealed prefix of Text. It plays a sound on each frame in which the shown count
 * grows.
 */
using Base.MyFont;
using Base.Utils;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Nodes
{
    [Tool]
    public class SpeechbubbleNode : Control
    {
        [Export(PropertyHint.MultilineText)] public string Text = "test";
        [Export] public bool FlipH;
        [Export] public bool FlipV = true;

        [Export] public int AdditionalScale = 1;

        public float TTL = 2f;
        public float MaxTTL = 2f;

        private AtlasTexture bgTexture;
        private BitmapFont font;

        private const int MarginX = 10;
        private const int MarginY = 5;
        private const int TipHeight = 5;

        private static readonly float CharactersPerSecond = 30;

        private int previousVisibleCharacter;

        public override void _Ready()
        {
            bgTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/speechbubble.tres");
            font = ResourceLoader.Load<BitmapFont>("res://assets/BitmapFonts/expressionPro16_wide.tres");
            font.Height = 16;
            font.Ascent = 8;
            previousVisibleCharacter = 0;
        }

        public override void _Process(float delta)
        {
            int imageScale = Invariants.PixelartScale * AdditionalScale;

            Vector2 textSize = FontUtils.GenerateTextSize(font, Text);
            // Size is the text plus margins on both sides plus the tip, all scaled. For example,
            // scale 3 and text 40x16 give 120 + 60 = 180 by 48 + 45 = 93.
            RectSize = textSize * imageScale + new Vector2(MarginX + MarginX, MarginY + MarginY + TipHeight) * imageScale;

            if (!Engine.EditorHint)
            {
                TTL -= delta;
                if (TTL <= 0)
                    QueueFree();
            }

            Update();
        }

        public override void _Draw()
        {
            int imageScale = Invariants.PixelartScale * AdditionalScale;

            float xSign = FlipH ? -1 : 1;
            float ySign = FlipV ? -1 : 1;
            float xOffset = FlipH ? RectSize.x : 0;
            float yOffset = FlipV ? RectSize.y : 0;
            // A negative scale mirrors the background, and shifting by the full size keeps the
            // mirrored image inside the rect.
            DrawSetTransform(new Vector2(xOffset, yOffset), 0, new Vector2(xSign, ySign));
            this.DrawNinePatch(bgTexture, RectSize.x, RectSize.y, imageScale, 4, 13, 4, MarginX);

            // When flipped vertically, the top text margin is MarginX (10), which equals MarginY
            // plus TipHeight.
            var targetTextOffset = new Vector2(MarginX * imageScale,
                (FlipV ? MarginX : MarginY) * imageScale);
            DrawSetTransform(targetTextOffset, default, Vector2.One * imageScale);

            // The reveal runs while TTL falls from MaxTTL to startTick, at 30 characters per
            // second. For example, 30 characters with MaxTTL 2 give startTick 1; at TTL 1.5 the
            // progress is 0.5, showing 15 characters. Text over 60 characters spreads its reveal
            // over the whole TTL instead.
            float neededTimeForText = Text.Length / CharactersPerSecond;
            float startTick = Mathf.Max(0, MaxTTL - neededTimeForText);
            float progress = 1f - Mathf.Clamp(Mathf.RangeLerp(TTL, startTick, MaxTTL, 0, 1), 0, 1);
            var numCharactersDisplayed =
                Mathf.CeilToInt(Text.Length * progress);

            // The sound plays at most once per drawn frame, not once per new character.
            if (numCharactersDisplayed > previousVisibleCharacter)
            {
                GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/text_character_appearEnh.FG.mp3");
                previousVisibleCharacter = numCharactersDisplayed;
            }

            this.DrawMultilineString(font, Text, Vector2.Zero, null, numCharactersDisplayed);
        }
    }
}
