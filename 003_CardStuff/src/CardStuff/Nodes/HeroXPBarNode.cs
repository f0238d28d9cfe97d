/*
 * Draws an experience bar that animates from a base XP value toward a target, with the current
 * level number in a badge on its left. SetBase sets both the shown and the target value at once,
 * while SetTarget moves only the target. Each _Process frame then eases the shown value,
 * re-derives level, threshold and remainder from its whole part through HeroXPUtils, and raises
 * one-frame flags for a level or XP change. _Draw renders the background, fill, dividers, badge
 * and a pulsing level number from that state.
 */
using System;
using Godot;
using Base.Utils;
using CardStuff.Utils;

namespace CardStuff.Nodes {
  [Tool]
  public class HeroXPBarNode : Control {
    public enum Type {
      Health,
      Progress,
      Boss
    }

    /// <summary>
    /// targetF is the XP total being approached and curF the fractional XP currently shown; the
    /// fraction of curF drives the partial fill between whole points.
    /// </summary>
    private float targetF, curF;
    public int Max { get; private set; }
    public int Cur { get; private set; }
    private int Level;

    private bool redraw;

    protected float levelAnimTime;

    public override void _Ready() {
      base._Ready();

      bgTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarBGAlt.tres");
      fgTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarFGAlt.tres");
      dividerTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/healthbarDividerAlt.tres");
      BGIndicatorTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/indicatorBGObjectiveAlt.tres");

      font = CardStuff.Utils.BitmapFontReplacerAutoloader.expressionPro16New ?? ResourceLoader.Load<BitmapFont>("res://assets/BitmapFonts/expressionPro16.tres");

      // Max of -1 marks that no XP has been set yet; with curF at 1 the draw-time progression is
      // then not positive, so no fill is drawn until SetBase runs.
      Max = -1;
      targetF = 1f;
      curF = 1f;

      redraw = true;
    }

    public override void _Process(float delta) {
      base._Process(delta);

      var invariants = Invariants.Hash;
      
      // Layout is recomputed only when the global invariants or the visibility change; the height
      // is 8 art pixels, so with PixelartScale 2 and CrispScale 1 the bar is 16 pixels tall.
      var invariantHash = HashCode.Combine(invariants, IsVisibleInTree());
      if (this.invariantHash != invariantHash) {
        int scale = 8;

        RectMinSize = new Vector2(0, Invariants.PixelartScale * CrispScale * scale);
        RectSize = new Vector2(RectSize.x, RectMinSize.y);

        this.invariantHash = invariantHash;
        redraw = true;
      }

      // These flags are cleared every frame and set again only on a frame where the shown value
      // crosses a level or changes the remainder, so readers see each event for one frame.
      JustWentLevelUp = false;
      JustWentXPUp = -1;
      if (curF != targetF) {
        float diff = targetF - curF;
        // Speed grows with the remaining gap to the power 0.4, with a floor of 0.04: for a gap of
        // 10 XP and delta 0.016 the step is about 2.51 × 0.032 ≈ 0.08; a step that would overshoot
        // snaps straight to the target instead.
        float change = Mathf.Max(0.04f, Mathf.Pow(Mathf.Abs(diff), 0.4f)) * Mathf.Sign(diff) * delta * 2.0f;

        if (Mathf.Abs(change) >= Mathf.Abs(diff)) {
          curF = targetF;
        } else {
          curF += change;
        }
        
        var oldLevel = Level;
        var oldCur = Cur;
        (Level, Max, Cur) = HeroXPUtils.GetXPLevelThresholdAndReminder(Mathf.FloorToInt(curF));
        if (oldLevel != Level) {
          JustWentLevelUp = true;
          // Starts the 0.5 second pop of the level number, which keeps forcing redraws while it
          // runs.
          levelAnimTime = levelAnimationDuration;
        }
        if (oldCur != Cur) {
          JustWentXPUp = (float)Cur / (float)Max;
        }

        redraw = true;
      }

      if (levelAnimTime > 0) {
        redraw = true;
        levelAnimTime -= delta;
        levelAnimTime = Math.Max(0, levelAnimTime);
      }

      if (redraw) {
        Update();
        redraw = false;
      }
    }

    protected readonly float levelAnimationDuration = 0.5f;
    internal float JustWentXPUp = -1;
    internal int CrispScale = 1;

    private AtlasTexture bgTexture;
    private AtlasTexture fgTexture;
    private AtlasTexture dividerTexture;
    private AtlasTexture BGIndicatorTexture;

    private BitmapFont font;

    internal bool JustWentLevelUp = false;

    private int invariantHash;

    public override void _Draw() {
      int scale = Invariants.PixelartScale * CrispScale;

      // Width available to the fill, excluding two art pixels of border on each side.
      float width = RectSize.x - scale * 2 * 2;

      DrawSetTransform(Vector2.Zero, 0, Vector2.One);

      // For example, curF 12.5 with Cur 2 and Max 5 gives (2 + 0.5) / 5 = 0.5, half a bar.
      float progression = (Cur + (curF - Mathf.FloorToInt(curF))) / Max;

      if (bgTexture != null) {
        this.DrawNinePatch(bgTexture, RectSize.x, RectSize.y, scale, 2, 2, 2, 2);
      }

      if (fgTexture != null) {
        if (progression > 0) {
          // The 4 art pixels removed from width are added back, so at progression 1 the fill spans
          // the whole control.
          this.DrawNinePatch(fgTexture, width * progression + 4 * scale, RectSize.y, scale, 3, 4, 2, 2);
        }
      }

      int increment = 1;
      // With an increment of 1 there is one divider between each pair of XP points: Max 5 gives 4
      // dividers at 1/5 to 4/5 of the width, and usableWidthMult stays 1.
      int numDividers = Math.Max(0, Mathf.FloorToInt((Max - 1) / (float)increment));

      int maxWithDividers = Mathf.CeilToInt((float)Max / increment) * increment;
      var usableWidthMult = Max > 0 ? (float)maxWithDividers / (float)Max : 1;

      for (int i = 0; i < numDividers; i++) {
        DrawTextureRect(dividerTexture, new Rect2(
          scale * 2 + width * usableWidthMult * (i + 1) / (numDividers + 1),
          scale * 2, scale, scale * 4), false);
      }

      var outerSize = new Vector2(20, 20);
      // The 20 by 20 art-pixel badge is centred vertically with its centre 6 art pixels in from
      // the left edge; the level text below uses the same centre.
      var position = RectSize * new Vector2(0, 0.5f) - (outerSize * scale) / 2 + new Vector2(scale * 6, 0);
      DrawSetTransform(position, 0, Vector2.One * scale);
      this.DrawTexture(BGIndicatorTexture, Vector2.Zero);

      float anim = 1;
      if (levelAnimTime > 0) {
        // process runs from 0 to 1 over the animation: the first 20% eases the text scale from 1
        // to 2, and the rest eases it back to 1.
        float process = 1 - levelAnimTime / levelAnimationDuration;
        if (process < 0.2f) {
          // Up
          anim = 1 + EasingFunction.EaseInOutCubic(0, 1, process / 0.2f);
        } else {
          // Down
          anim = 2 - EasingFunction.EaseInOutCubic(0, 1, (process - 0.2f) / 0.8f);
        }
      }

      // Level is shown one-based.
      String text = $"{Level + 1}";

      // Centres the text horizontally on the badge at its current animated scale and lowers it by
      // 3 art pixels.
      position = RectSize * new Vector2(0, 0.5f) - font.GetStringSize(text) * scale * anim / 2 * new Vector2(1, 0) + new Vector2(0, scale * 3) + new Vector2(scale * 6, 0);
      DrawSetTransform(position, 0, Vector2.One * scale * anim);
      DrawString(font, Vector2.Zero, text);
    }

    /// <summary>
    /// Only the target moves; _Process animates the shown value toward it and fires the level and
    /// XP flags on the way.
    /// </summary>
    internal void SetTarget(int targetXP) {
      targetF = targetXP;
    }

    /// <summary>
    /// Jumps without animation and derives level, threshold and remainder at once, so no flags
    /// fire.
    /// </summary>
    internal void SetBase(int curXP) {
      targetF = curXP;
      curF = curXP;
      (Level, Max, Cur) = HeroXPUtils.GetXPLevelThresholdAndReminder(curXP);

      redraw = true;
    }
  }
}
