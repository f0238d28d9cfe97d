/*
 * Shows a card portrait inside a control, as an animated sprite child when Portraits has sprite
 * frames for the id, or otherwise as a static atlas texture drawn in _Draw. Each _Process frame
 * hashes the inputs that affect layout and, after a change, runs Resize for three frames. It also
 * eases the control's scale toward a target and swaps in a per-node shader material while a flash
 * or the ethereal look is active. SetQuickAndSlow adds or frees two particle effects inside a
 * clipping child, which Resize also positions. _Ready must run before the setters, since they use
 * the child nodes it fetches.
 */
using System;
using System.Linq;
using Base.Utils;
using Godot;

namespace CardStuff.Nodes {
  public class PortraitNode : Control {
    private AnimatedSprite animatedPortrait;
    /// <summary>
    /// Frame size in art pixels of the animated portrait, used to top-align it; 32 by 32 until
    /// frames are set.
    /// </summary>
    private Vector2 animatedPortraitSize = new Vector2(32,32);
    private AtlasTexture portraitTexture;
    private bool flipH;
    private CPUParticles2D quickParticles;
    private CPUParticles2D slowParticles;
    private Control particleClip;
    private AtlasTexture borderTexture;
    private ShaderMaterial portraitShaderMaterial;

    [Export]
    public int CrispScale = 1;
    private float targetScale = 1, currentScale = 1;

    [Export]
    public bool Fill;

    [Export]
    public bool IsEthereal;

    public bool AlignAtTop;

    public override void _Ready() {
      borderTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/cardPortraitBorder.tres");

      animatedPortrait = GetNode<AnimatedSprite>("%AnimatedPortrait");
      particleClip = GetNode<Control>("%ParticleClip");

      animatedPortrait.Visible = true;
      // Duplicated so that each node's shader parameters are independent of other portraits.
      portraitShaderMaterial = ResourceLoader.Load<ShaderMaterial>("res://assets/Shaders/portrait_shader_material.tres").Duplicate() as ShaderMaterial;
    }

    public void SetTargetScale(float scale) {
      targetScale = scale;
    }

    public void SetQuickAndSlow(bool quick, bool slow) {
      // Each effect is instantiated only when it is turned on and absent, and freed when it is
      // turned off, so repeated calls with the same flags change nothing.
      if (quick && quickParticles == null) {
        quickParticles = ResourceLoader.Load<PackedScene>("res://scenes/particles_quick.tscn").Instance<CPUParticles2D>();
        particleClip.AddChild(quickParticles);
        quickParticles.Visible = quickParticles.Emitting = true;
      } else if (!quick && quickParticles != null) {
        quickParticles.QueueFree();
        quickParticles = null;
      }

      if (slow && slowParticles == null) {
        slowParticles = ResourceLoader.Load<PackedScene>("res://scenes/particles_slow.tscn").Instance<CPUParticles2D>();
        particleClip.AddChild(slowParticles);
        slowParticles.Visible = slowParticles.Emitting = true;
      } else if (!slow && slowParticles != null) {
        slowParticles.QueueFree();
        slowParticles = null;
      }

      // The clip child is shown and clips its contents only while at least one effect exists.
      particleClip.Visible = particleClip.RectClipContent = quick || slow;
    }

    internal void SetPortrait(string cid, string animationName = "default") {
      // Calls with the same id and animation as last time return early; since the fields start as
      // knight and default, a first call with exactly those values also does nothing.
      if (cid != _cid || animationName != _animationName) {
        if (Portraits.Instance.AP.TryGetValue(cid, out var spriteFrames)) {
          portraitTexture = null;

          if (animatedPortrait.Frames != spriteFrames || animatedPortrait.Animation != animationName) {
            animatedPortrait.Frames = spriteFrames;
            animatedPortrait.Animation = animationName;
            // The size is read from frame 0 of the default animation whatever animationName is,
            // falling back to 32 by 32.
            animatedPortraitSize = spriteFrames.GetFrame("default", 0)?.GetSize() ?? new Vector2(32, 32);
          }

          animatedPortrait.Playing = true;
          animatedPortrait.Visible = true;
        } else {
          // Without sprite frames the static texture is used; an id found in neither dictionary
          // leaves portraitTexture null and the sprite hidden, so nothing is drawn.
          AtlasTexture texture = null;
          if (Portraits.Instance.P.TryGetValue(cid, out var newTexture)) {
            texture = newTexture;
          }

          portraitTexture = texture;

          animatedPortrait.Visible = false;
        }

        _cid = cid;
        _animationName = animationName;
      }
    }

    public String CID => _cid;
    private string _cid = "knight";
    private string _animationName = "default";
    public string AnimationName => _animationName;

    internal void _ForceAnimationSpeed(float fps) {
      // The speed is set on the SpriteFrames object itself, which Portraits holds once per id, so
      // every portrait using that id plays at the new rate.
      animatedPortrait.Frames.SetAnimationSpeed(_animationName, fps);
    }

    public void Flash() {
      // flash counts down at 4 per second in _Process, so the white overlay lasts about a quarter
      // of a second.
      flash = 1;
    }
    private float flash;

    int hash, numUpdates = 0;

    ShaderMaterial currentMaterial;

    public override void _Process(float delta) {
      bool redraw = false;

      // Inputs that change layout are combined into one hash; the inner Combine is needed because
      // HashCode.Combine takes at most eight values.
      var newCalcHash = HashCode.Combine(Invariants.Hash, CrispScale, Fill, _cid, _animationName, AlignAtTop,
        HashCode.Combine(animatedPortrait.Visible, portraitTexture, RectSize.x, RectSize.y));
      if (hash != newCalcHash) {
        // Resize runs on this frame and the next two after any change, three times in all.
        numUpdates = 3;
        hash = newCalcHash;
      }

      if (numUpdates > 0) {
        Resize();
        redraw = true;
        numUpdates--;
      }

      float diff = targetScale - currentScale;
      // Scale moves by the square root of the gap times 12 per second: a gap of 0.25 at delta
      // 0.016 gives 0.5 × 0.192 = 0.096; a step that would overshoot snaps to the target.
      float change = Mathf.Pow(Mathf.Abs(diff), 0.5f) * Mathf.Sign(diff) * delta * 12f;
      if (Mathf.Abs(change) >= Mathf.Abs(diff)) {
        currentScale = targetScale;
      } else {
        currentScale += change;
      }
      RectScale = new Vector2(currentScale, currentScale);

      ShaderMaterial newMaterial = null;
      if (flash > 0 || IsEthereal) {
        newMaterial = portraitShaderMaterial;

        float whitening = 0;
        if (flash > 0) {
          // whitening stays 1 for the whole time flash is positive rather than fading; once flash
          // drops to zero or below and the portrait is not ethereal, the material is removed on
          // the next frame.
          whitening = Mathf.Max(0, Mathf.Sign(flash));
          flash -= delta * 4;
        }

        portraitShaderMaterial.SetShaderParam("whitening", whitening);
        portraitShaderMaterial.SetShaderParam("ethereal", IsEthereal ? 1f : 0f);
        // texture_region is an empty rect for animated portraits, which have no atlas texture.
        portraitShaderMaterial.SetShaderParam("texture_region", portraitTexture?.Region ?? new Rect2(0, 0, 0, 0));
        portraitShaderMaterial.SetShaderParam("pixel_scale", Invariants.PixelartScale * CrispScale);
        portraitShaderMaterial.SetShaderParam("time", Time.GetTicksMsec() / 1000f);
      }
      // The material goes on this control for a static texture, since _Draw paints it here, and on
      // the sprite child otherwise.
      if (currentMaterial != newMaterial) {
        if (portraitTexture != null) {
          Material = newMaterial;
        } else {
          animatedPortrait.Material = newMaterial;
        }
        currentMaterial = newMaterial;
      }

      if (redraw) {
        Update();
      }
    }

    public override void _Draw() {
      int pixelart = Invariants.PixelartScale * CrispScale;

      if (portraitTexture != null) {
        Vector2 size = RectSize;

        if (Fill) {
          // Fill crops the texture around its horizontal centre to the control's width: a 32-pixel
          // texture at scale 2 in a 40-pixel control gives overlap −32 + 20 = −12, so source x 6
          // with width 20, the middle 20 pixels.
          float overlap = -portraitTexture.GetSize().x * pixelart / 2 + size.x / 2;

          DrawSetTransform(Vector2.Zero, 0, Vector2.One);
          DrawTextureRectRegion(portraitTexture,
            new Rect2(0, 0, size),
            new Rect2(-overlap / pixelart, 0, size / pixelart));

          if (!IsEthereal) {
            DrawSetTransform(Vector2.Zero, 0, Vector2.One);
            // Ethereal portraits skip the border.
            this.DrawNinePatch(borderTexture, size.x, size.y, pixelart, 2, 2, 2, 2, false);
          }
        } else {
          // Padding is in texture pixels because the transform below scales by pixelart; it
          // centres the texture in the control.
          float padLeft = RectSize.x / pixelart / 2 - portraitTexture.GetSize().x / 2;
          float padUp = RectSize.y / pixelart / 2 - portraitTexture.GetSize().y / 2;

          if (AlignAtTop) {
            // With flipH the x scale is negative, so the x position is negated and the texture
            // width subtracted to keep the same on-screen spot.
            DrawSetTransform(Vector2.Zero, 0, new Vector2(flipH ? -1 : 1, 1) * pixelart);
            DrawTexture(portraitTexture, new Vector2(flipH ? -padLeft - portraitTexture.GetSize().x : padLeft, 0));
          } else {
            DrawSetTransform(Vector2.Zero, 0, new Vector2(flipH ? -1 : 1, 1) * pixelart);
            DrawTexture(portraitTexture, new Vector2(flipH ? -padLeft - portraitTexture.GetSize().x : padLeft, padUp));
          }
        }
      }
    }

    private void Resize() {
      if (RectSize.x > 0 && RectSize.y > 0) {
        if (animatedPortrait.Visible) {
          animatedPortrait.Scale = new Vector2(Invariants.PixelartScale * CrispScale, Invariants.PixelartScale * CrispScale);
          if (AlignAtTop) {
            var horizontalRounder = (RectSize / 2).RoundToPixelGrid(CrispScale).x;
            // Top alignment places the sprite's centre half its scaled height down, which puts its
            // top edge at the control's top.
            var verticalRounder = animatedPortraitSize.y * Invariants.PixelartScale * CrispScale / 2f;
            animatedPortrait.Position = new Vector2(horizontalRounder, verticalRounder);
          }
          else {
            animatedPortrait.Position = (RectSize / 2).RoundToPixelGrid(CrispScale);
          }
        }
      } else {
        // A control with no area shrinks the sprite to nothing.
        animatedPortrait.Scale = Vector2.Zero;
      }

      if (quickParticles != null) {
        quickParticles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
        // Extents are divided by CrispScale because the emitter node itself is scaled by
        // CrispScale below, so the emission area matches half the control's size.
        quickParticles.EmissionRectExtents = RectSize / 2 / CrispScale;
        quickParticles.Position = (RectSize.y * new Vector2(-0.25f, 0.25f)) + quickParticles.EmissionRectExtents * CrispScale;
        quickParticles.ScaleAmount = Invariants.PixelartScale;
        quickParticles.Scale = new Vector2(CrispScale, CrispScale);
      }
      if (slowParticles != null) {
        slowParticles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
        slowParticles.EmissionRectExtents = RectSize / 2 / CrispScale;
        slowParticles.Position = (RectSize.y * new Vector2(0f, -0.25f)) + slowParticles.EmissionRectExtents * CrispScale;
        slowParticles.ScaleAmount = Invariants.PixelartScale;
        slowParticles.Scale = new Vector2(CrispScale, CrispScale);
      }
    }

    internal void SetFlipH(bool flipH) {
      // Animated portraits flip through the sprite; static ones store the flag and redraw, since
      // _Draw applies it.
      if (animatedPortrait.Visible) {
        if (animatedPortrait.FlipH != flipH) {
          animatedPortrait.FlipH = flipH;
        }
      } else if (portraitTexture != null) {
        if (this.flipH != flipH) {
          this.flipH = flipH;
          Update();
        }
      }
    }

    public void SetShow(bool show) {
      if (show != Visible) {
        Visible = show;
      }
    }
  }
}
