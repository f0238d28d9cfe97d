/*
 * Draws a quest icon: a background sprite, greyed once the quest is no longer open, with a failed
 * or completed badge on top. SetDetails and SetBGTexture only set fields and raise a redraw flag,
 * and _Process calls Update when that flag is set. A change of details after the first tenth of a
 * second starts a short pop animation. While it runs, the icon is redrawn every frame with its
 * scale set in _Draw.
 */
using Godot;
using System;
using CardStuff.Base.Card;
using CardStuff.Nodes;
using CardStuff.Service;
using CardStuff.Utils;
using Object = Godot.Object;
using System.Linq;
using Base.Utils;


/// <summary>
/// Tool mode also runs the script in the editor.
/// </summary>
[Tool]
public class QuestIconNode : Control {
    protected readonly float animationDuration = 0.5f;
    [Export]
    protected Texture BGTexture;

    public int CrispScale = 1;
    /// <summary>
    /// Seconds since the node began processing; 0 on the first frame forces an initial redraw.
    /// </summary>
    protected float liveTime = 0;
    /// <summary>
    /// Time left in the pop animation; while it is above 0 the icon is redrawn each frame.
    /// </summary>
    protected float animTime = 0;
    private bool visualUpdate = false;
    private IQuestDetails details;
    private AtlasTexture questStateComplete;
    private AtlasTexture questStateFailed;

    public override void _Ready() {
        this.questStateComplete = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/questStateComplete.tres");
        this.questStateFailed = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/questStateFailed.tres");
    }

    public override void _Process(float delta) {
        if (this.liveTime <= 0f) {
            this.visualUpdate = true;
        }

        if (this.animTime > 0f) {
            this.visualUpdate = true;
            this.animTime -= delta;
            this.animTime = Math.Max(0f, this.animTime);
            // Raising the z index while animating lets the enlarged icon draw over its neighbours.
            VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 1);
        } else {
            VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 0);
        }

        this.liveTime += delta;

        if (this.visualUpdate) {
            Update();
            this.visualUpdate = false;
        }
    }

    public override void _Draw() {
        base._Draw();
        // The 16×16 background and 12×12 badges are drawn in art pixels, scaled by the global
        // pixel-art scale times CrispScale.
        var pixelScaleVec = new Vector2(Invariants.PixelartScale * this.CrispScale, Invariants.PixelartScale * this.CrispScale);
        var texRealSize = new Vector2(16, 16);
        var questStateRealSize = new Vector2(12, 12);

        float locScaleMul = 1f;
        if (this.animTime > 0f) {
            // p runs 0 to 1 over the animation; the first 20% eases scale up from 1 to 2, and the
            // last 80% eases it back to 1.
            var p = 1 - this.animTime / this.animationDuration;
            if (p < 0.2f) {
                locScaleMul = 1f + EasingFunction.EaseInOutCubic(0f, 1f, p / 0.2f);
            } else {
                locScaleMul = 2f - EasingFunction.EaseInOutCubic(0f, 1f, (p - 0.2f) / 0.8f);
            }
        }

        var locPixelScaleVec = pixelScaleVec * locScaleMul;


        if (this.BGTexture != null) {
            // Centres the scaled sprite in RectSize, then shifts it two art pixels up and left.
            var trans = RectSize / 2 - ((texRealSize) * locPixelScaleVec) / 2 - new Vector2(2, 2) * Invariants.PixelartScale * this.CrispScale;
            DrawSetTransform(trans, 0, locPixelScaleVec);
            // Grey only when details exist and the state is not Open; with no details the
            // background stays white.
            var modulate = this.details != null && this.details.State != QuestState.Open ? new Color(0.5f, 0.5f, 0.5f, 1f) : Colors.White;
            DrawTexture(this.BGTexture, new Vector2(), modulate);
        }

        QuestState state = this.details?.State ?? QuestState.Open;
        if (state == QuestState.Failed) {
            var trans = RectSize / 2 - ((questStateRealSize) * locPixelScaleVec) / 2 - new Vector2(2, 2) * Invariants.PixelartScale * this.CrispScale;
            DrawSetTransform(trans, 0, locPixelScaleVec);
            DrawTexture(this.questStateFailed, new Vector2());
        } else if (state == QuestState.Completed) {
            var trans = RectSize / 2 - ((questStateRealSize) * locPixelScaleVec) / 2 - new Vector2(2, 2) * Invariants.PixelartScale * this.CrispScale;
            DrawSetTransform(trans, 0, locPixelScaleVec);
            DrawTexture(this.questStateComplete, new Vector2());
        }
    }

    /// <summary>
    /// This tech is too simple to do a Godot style exported property. Just use this function to control BG sprite explicitly.
    /// </summary>
    public void SetBGTexture(Texture t) {
        this.BGTexture = t;
        this.visualUpdate = true;
    }

    internal void SetDetails(IQuestDetails d) {

        if (this.details != d) {
            // The 0.1 s guard lets the first details set at start-up appear without popping.
            if (this.liveTime > 0.1f) {
                this.animTime = this.animationDuration;
            }
            this.visualUpdate = true;
            this.details = d;
        }
    }
}
