/*
 * Draws a small badge made of an optional background texture, centred text and an optional high or
 * low marker, all scaled by a pixel-art factor. Setters only flag a redraw, and _Process calls
 * Update at most once per frame. _Process also recomputes the scale and background size when
 * Invariants.Hash changes, and counts the animation timer down. _Draw reads animTime to pulse the
 * whole badge up to twice its size and back over half a second. Changes made in the first 0.1
 * seconds of processing don't pulse.
 */
using System;
using System.Linq;
using CardStuff.Utils;
using Base.Board;
using Base.MyFont;
using Base.Utils;
using Entitas;
using Godot;

[Tool]
public class DefaultIndicatorNode : Control
{
    /// <summary>
    /// Multiplies PixelartScale, and is ignored when OverrideScale is positive.
    /// </summary>
    public int CrispScale = 1;
    public int OverrideScale = -1;
    protected string text = "";
    protected readonly float animationDuration = 0.5f;
    [Export]
    protected Vector2 baseBGSize = new Vector2(20, 20);
    protected Vector2 scale = new Vector2(1, 1);
    protected Vector2 visualScale = new Vector2(1, 1);
    private bool isVisible = true;

    #pragma warning disable CS0414
    [Export] private Texture BGTexture = null;
    #pragma warning restore CS0414
    protected float animTime = 0;
    protected float liveTime = 0;
    private int highLow = 0;

    protected bool visualUpdate = false;
    protected Color? fontModulateColor = null;
    protected Vector2 bgSize = new Vector2();
    protected BitmapFont font;
    private AtlasTexture high;
    private AtlasTexture low;

    private int hash;
    public override void _Ready()
    {
        this.font = BitmapFontReplacerAutoloader.expressionPro16New ?? (BitmapFont)GD.Load("res://assets/BitmapFonts/expressionPro16.tres");
        this.high = (AtlasTexture)GD.Load("res://assets/TexturePacker/pa.sprites/indicatorHigh.tres");
        this.low = (AtlasTexture)GD.Load("res://assets/TexturePacker/pa.sprites/indicatorLow.tres");
    }

    public void SetHighLow(int highLow)
    {
        this.highLow = highLow;
    }
    public override void _Process(float delta)
    {
        if (this.hash != Invariants.Hash)
        {
            this.visualUpdate = true;
            // A positive OverrideScale replaces the computed factor; e.g. PixelartScale 3 and
            // CrispScale 1 give scale (3, 3) and a 60×60 background from the default 20×20 base.
            this.scale = this.OverrideScale > 0 ? new Vector2(this.OverrideScale, this.OverrideScale) : new Vector2(Invariants.PixelartScale * this.CrispScale, Invariants.PixelartScale * this.CrispScale);
            this.bgSize = (this.baseBGSize * this.scale);
            this.hash = Invariants.Hash;
        }

        // While animating, every frame redraws; animTime is clamped so it lands exactly on zero
        // and IsSettled becomes true.
        if (this.animTime > 0.0f)
        {
            this.visualUpdate = true;
            this.animTime -= delta;
            this.animTime = Math.Max(0.0f, this.animTime);
        }
        this.liveTime += delta;

        if (this.visualUpdate)
        {
            this.Update();
            this.visualUpdate = false;
        }
    }

    public bool IsSettled => this.animTime <= 0;
    public override void _Draw()
    {
        base._Draw();

        var anim = 1.0f;
        if (this.animTime > 0.0f)
        {
            // t runs from 0 to 1 over the pulse. The first 20 percent (0.1 s) grows the factor
            // from 1 to 2, and the rest eases it back to 1; e.g. animTime 0.45 gives t 0.1,
            // halfway through the growth.
            var t = 1.0f - this.animTime / animationDuration;
            if (t < 0.2f)
            {
                anim = 1.0f + EasingFunction.EaseInOutCubic(0, 1, t/0.2f);
            }
            else
            {
                anim = 2.0f - EasingFunction.EaseInOutCubic(0, 1, (t-0.2f)/0.8f);
            }
        }

        this.visualScale = this.scale * anim;

        if (this.BGTexture != null)
        {
            // Centres the scaled background on the control's rectangle.
            var baseOffset = this.RectSize / 2 - this.baseBGSize * this.visualScale / 2;

            this.DrawSetTransform(baseOffset, 0, this.visualScale);
            DrawTexture(this.BGTexture, Vector2.Zero);
        }

        if (this.text != "")
        {
            // Zeroing the vertical part of the string size centres the text horizontally only; it
            // is then shifted down by 2 scaled pixels.
            var num = new Vector2(1, 0);
                var textoffset = this.RectSize / 2 - this.font.GetStringSize(this.text) * this.visualScale / 2 * num + new Vector2(0, 2 * this.visualScale.y);
                this.DrawSetTransform(textoffset, 0, this.visualScale);
                DrawString(this.font, Vector2.Zero, this.text, this.fontModulateColor);
        }

        if (this.highLow != 0)
        {
            // A high marker sits at (7, -1) base pixels from the background's top-left corner, and
            // a low marker at (7, 13), both scaled with the badge.
            if (this.highLow > 0)
            {
                var offset = (this.RectSize / 2 - this.baseBGSize * this.visualScale / 2) + new Vector2(7, -1) * this.visualScale;
                this.DrawSetTransform(offset, 0, this.visualScale);
                DrawTexture(this.high, Vector2.Zero);
            }
            else
            {
                var moffset = this.RectSize / 2 - this.baseBGSize * this.visualScale / 2 + new Vector2(7, 13) * this.visualScale;
                this.DrawSetTransform(moffset, 0, this.visualScale);
                DrawTexture(this.low, Vector2.Zero);
            }
        }
    }

    public void SetBGTexture(Texture t)
    {
        // Redraws only when the texture actually changes.
        if (this.BGTexture != t)
        {
            this.BGTexture = t;
            this.visualUpdate = true;
        }
    }

    public void SetValue(int value)
    {
        this.SetText(value.ToString());
    }

    internal void SetText(string v)
    {
        if (this.text != v)
        {
            // liveTime below 0.1 s means the node has only just started processing.
            if (this.liveTime > 0.1f)
            {
                // don't anim the first num
                this.animTime = this.animationDuration;
            }
            this.visualUpdate = true;
            this.text = v;
        }
    }

    public void SetShow(bool show)
    {
        if (show != this.isVisible)
        {
            // Both the engine's Visible and the private copy are updated, so repeated calls with
            // the same value do nothing.
            this.Visible = show;
            this.isVisible = show;

            if (this.liveTime > 0.1f)
            {
                this.animTime = this.animationDuration;
            }
            this.visualUpdate = true;
        }
    }

    /// <summary>
    /// No redraw flag is needed, because _Process sees animTime above zero on the next frame and
    /// redraws from there.
    /// </summary>
    public void ForceAnim()
    {
        this.animTime = this.animationDuration;
    }
}
