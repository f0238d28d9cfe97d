/*
 * Draws a horizontal bar for health, progress or a boss, with three texture sets chosen by
 * SetType. Set stores the current and maximum values and a poison amount; _Process then animates
 * the drawn fraction toward the target and requests redraws. _Draw paints the background, the
 * filled part, a poison overlay for the part poison will remove, evenly spaced dividers and an
 * optional caption below. Height depends on the bar type and whether a caption exists, and is
 * recomputed when the global invariants, the type or the visibility change.
 */
using System;
using System.Runtime.ConstrainedExecution;
using Base.Utils;
using CardStuff.Utils;
using Godot;
using static Base.Utils.ControlExtensions;
using static Base.Utils.ScreenPositionUtils;
using static Base.Utils.Invariants;
using static System.Math;

namespace CardStuff.Nodes
{
    [Tool]
    public class HealthbarNode : Control
    {
        public enum Type
        {
            Health,
            Progress,
            Boss,
        }

        bool setOnce = false;
        /// <summary>
        /// Fraction from 0 to 1 that the bar is moving toward; curF is the fraction currently
        /// drawn.
        /// </summary>
        float targetF;
        float curF;
        bool redraw = false;

        [Export] protected Type type;
        [Export] public int IndicatorEvery = 3;
        AtlasTexture bgTexture, fgTexture, fgPoisonTexture, dividerTexture;
        /// <summary>
        /// Fraction of Max that remains once the poison amount is subtracted from Cur.
        /// </summary>
        [Export] float poisonF;
        int curExcludingPoison;
        string text;
        BitmapFont font;

        internal int CrispScale = 1;

        int barHeight = 6;

        public override void _Ready()
        {
            base._Ready();
            // Loads the textures for the type set in the inspector.
            SetType(type);
            font = BitmapFontReplacerAutoloader.expressionPro16New 
                ?? ResourceLoader.Load<BitmapFont>("res://assets/BitmapFonts/expressionPro16.tres");
            // Max starts at -1, which yields zero dividers and a full bar until Set is called.
            Max = -1;
            targetF = 1;
            curF = 1;
            redraw = true;
        }

        public void SetType(Type t)
        {
            type = t;
            switch (type)
            {
                case Type.Health:
                    bgTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarBG.tres");
                    fgTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarFG.tres");
                    fgPoisonTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarPoisonFG.tres");
                    dividerTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarDivider.tres");
                    break;
                case Type.Progress:
                    bgTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarBGAlt.tres");
                    fgTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarFGAlt.tres");
                    // Progress assigns no poison texture, so a bar that was only ever Progress
                    // draws no poison overlay.
                    dividerTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarDividerAlt.tres");
                    break;
                case Type.Boss:
                    bgTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarBGBoss.tres");
                    fgTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarFGBoss.tres");
                    dividerTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarDivider.tres");
                    break;
            }
        }

        public int Max { get; private set; }
        public int Cur { get; private set; }

        int invariantHash = 0;

        public override void _Process(float delta)
        {
            base._Process(delta);

            // Visibility is part of the hash, so the size is recomputed when the bar is shown
            // again.
            int newHash = global::System.HashCode.Combine(Invariants.Hash, type, IsVisibleInTree());
            if (invariantHash != newHash)
            {
                switch (type)
                {
                    case Type.Health:
                        barHeight = 6;
                        break;
                    case Type.Progress:
                        barHeight = 8;
                        break;
                    case Type.Boss:
                        barHeight = 8;
                        break;
                    default:
                        barHeight = 8;
                        break;
                }

                int usedBarHeight = barHeight;
                if (text != null)
                {
                    // A caption adds 12 unscaled rows below the bar: with a pixel-art scale of 3
                    // and crisp scale 1, a Health bar with text is 3*18 = 54 pixels high.
                    usedBarHeight += 12;
                }

                RectMinSize = new Vector2(0, PixelartScale * CrispScale * usedBarHeight);
                RectSize = new Vector2(RectSize.x, RectMinSize.y);
                invariantHash = newHash;
                redraw = true;
            }

            if (curF != targetF)
            {
                float diff = (targetF - curF);
                // The step grows with the remaining distance raised to 0.8, never drops below
                // 0.04, and is multiplied by 4 per second. For a gap of 0.5 at 60 fps it is about
                // 0.574*4/60, roughly 0.038 per frame.
                float val = Mathf.Max(0.04f, Mathf.Pow(Mathf.Abs(diff), 0.8f)) * Mathf.Sign(diff) * delta * 4;
                // Snaps to the target instead of overshooting when the step would pass it.
                if (Mathf.Abs(val) >= Mathf.Abs(diff))
                {
                    curF = targetF;
                }
                else
                {
                    curF += val;
                }
                redraw = true;
            }

            if (redraw)
            {
                Update();
                redraw = false;
            }
        }

        public override void _Draw()
        {
            int scale = PixelartScale * CrispScale;
            // Usable width excludes 4 scaled pixels of border.
            float width = RectSize.x - scale * 4;

            DrawSetTransform(Vector2.Zero, 0, Vector2.One);

            // Right end of the filled part, never shorter than 2 scaled pixels beyond the border,
            // so a nearly empty bar stays visible.
            float baseX = scale * 4 + global::System.Math.Max(width * curF, 2 * scale);
            if (bgTexture != null)
            {
                this.DrawNinePatch(bgTexture, RectSize.x, barHeight * scale, targetScale: scale, pml: 2, pmr: 2, pmt: 1, pmb: 1);
            }
            if (fgTexture != null)
            {
                // At exactly zero the filled part is skipped entirely.
                if (curF > 0)
                {
                    this.DrawNinePatch(fgTexture, baseX, barHeight * scale, targetScale: scale, pml: 3, pmr: 4, pmt: 1, pmb: 1);
                }
            }
            // The overlay is drawn only while poison would lower the value, reaching from the
            // post-poison fraction to the current end of the filled part.
            if (poisonF < curF && curExcludingPoison < Cur)
            {
                if (fgPoisonTexture != null)
                {
                    if (curF > 0)
                    {
                        float poisonBaseX = width * poisonF;
                        float poisonLength = baseX - poisonBaseX;

                        DrawSetTransform(new Vector2(poisonBaseX, 0), 0, Vector2.One);
                        this.DrawNinePatch(fgPoisonTexture, poisonLength, barHeight * scale, targetScale: scale, pml: 3, pmr: 4, pmt: 1, pmb: 1);
                    }
                }
            }

            // One divider per IndicatorEvery units, excluding the end: Max 10 with IndicatorEvery
            // 3 gives floor(9/3) = 3 dividers.
            int numDividers = Mathf.Max(0, Mathf.FloorToInt((Max - 1) / (float)IndicatorEvery));

            // Dividers are omitted when more than 12 would be drawn, except on progress bars.
            if (numDividers <= 12 || type == Type.Progress)
            {
                DrawSetTransform(Vector2.Zero, 0, Vector2.One);

                int every = Mathf.CeilToInt(Max / (float)IndicatorEvery) * IndicatorEvery;
                // Rounds Max up to a multiple of IndicatorEvery so dividers land on whole units.
                // Max 10 gives every 12 and relativePos 1.2, putting the three dividers at 0.3,
                // 0.6 and 0.9 of the width, i.e. at 3, 6 and 9.
                float relativePos = Max > 0 ? every / (float)Max : 1;
                for (int i = 0; i < numDividers; i++)
                {
                    float pos = 2 * scale + width * relativePos * ((i + 1) / (float)(numDividers + 1));
                    // Dividers are 2 scaled pixels tall on health bars and 4 on the others.
                    DrawTextureRect(dividerTexture, new Rect2(pos, 2 * scale, scale, (type == Type.Health ? 2 : 4) * scale));
                }
            }

            if (text != null)
            {
                // Centres the caption horizontally and places it 11 scaled pixels below the bottom
                // of the bar.
                Vector2 pos = new Vector2(RectSize.x * 0.5f, barHeight * scale) - font.GetStringSize(text) * scale * new Vector2(0.5f, 0) + new Vector2(0, 11 * scale);
                // Snaps the caption to the pixel grid.
                DrawSetTransform(ScreenPositionUtils.RoundToPixelGrid(pos), 0, Vector2.One * scale);
                DrawString(font, Vector2.Zero, text);
            }
        }

        internal void SetText(string text)
        {
            if (text != this.text)
            {
                this.text = text;
                redraw = true;
            }
        }

        internal void Set(int cur, int max, int poison = 0)
        {
            if (max != Max || cur != Cur)
            {
                redraw = true;
            }

            Max = max;
            Cur = cur;
            // A maximum of zero or less shows a full bar; otherwise the ratio is clamped to 0..1.
            targetF = max > 0 ? Mathf.Clamp(cur / (float)max, 0, 1) : 1;
            if (!setOnce)
            {
                // The first Set jumps straight to the value, so a bar does not animate down from
                // full when it first appears.
                curF = targetF;
            }
            setOnce = true;

            int newCurExcludingPoison = Cur - poison;
            // With cur 10, max 20 and poison 4, targetF is 0.5 and poisonF is 0.3, so the overlay
            // spans 0.3 to 0.5 of the width.
            float newPoisonF = Max > 0 ? Mathf.Clamp((newCurExcludingPoison) / (float)Max, 0, 1) : 1;
            if (newPoisonF != poisonF)
            {
                poisonF = newPoisonF;
                curExcludingPoison = newCurExcludingPoison;
                redraw = true;
            }
        }

        public void SetShow(bool show)
        {
            if (show != Visible)
            {
                Visible = show;
            }
        }
    }
}
