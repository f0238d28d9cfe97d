// Stand-in for the Godot 3 engine API, which can't run here: canvas items and controls. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace Godot
{
    public abstract class CanvasItem : Node
    {
        static ulong nextRid;
        readonly RID rid = new RID { id = ++nextRid };
        public bool Visible { get; set; } = true;
        public Color Modulate { get; set; } = Colors.White;
        // The scenes that would set it are not loaded, so canvas items start with a blank shader material.
        public Material Material { get; set; } = new ShaderMaterial();
        public virtual void _Draw() { }
        public void Show() => Visible = true;
        public void Hide() => Visible = false;
        public bool IsVisibleInTree() { for (Node n = this; n != null; n = n.GetParent()) if (n is CanvasItem c && !c.Visible) return false; return IsInsideTree(); }
        public void Update() { }
        public RID GetCanvasItem() => rid;
        public Rect2 GetViewportRect() => GetViewport()?.GetVisibleRect() ?? new Rect2(Vector2.Zero, OS.WindowSize);
        public void DrawSetTransform(Vector2 position, float rotation, Vector2 scale) { }
        public void DrawTexture(Texture texture, Vector2 position, Color? modulate = null, Texture normalMap = null) { }
        public void DrawTextureRect(Texture texture, Rect2 rect, bool tile = false, Color? modulate = null, bool transpose = false, Texture normalMap = null) { }
        public void DrawTextureRectRegion(Texture texture, Rect2 rect, Rect2 srcRect, Color? modulate = null, bool transpose = false, Texture normalMap = null, bool clipUv = true) { }
        public void DrawString(Font font, Vector2 position, string text, Color? modulate = null, int clipW = -1) { }
    }

    public class Node2D : CanvasItem
    {
        public Vector2 Position { get; set; }
        public Vector2 Scale { get; set; } = Vector2.One;
    }

    public class Control : CanvasItem
    {
        public enum FocusModeEnum { None, Click, All }
        public enum MouseFilterEnum { Stop, Pass, Ignore }
        public enum SizeFlags { Fill = 1, ExpandFill = 3 }

        readonly Dictionary<string, object> overrides = new Dictionary<string, object>();

        public Vector2 RectPosition { get; set; }
        public Vector2 RectSize { get; set; }
        public Vector2 RectMinSize { get; set; }
        public Vector2 RectScale { get; set; } = Vector2.One;
        public Vector2 RectPivotOffset { get; set; }
        public float RectRotation { get; set; }
        public bool RectClipContent { get; set; }
        public float MarginLeft { get; set; }
        public float MarginTop { get; set; }
        public float MarginRight { get; set; }
        public float MarginBottom { get; set; }
        public float AnchorLeft { get; set; }
        public float AnchorTop { get; set; }
        public float AnchorRight { get; set; }
        public float AnchorBottom { get; set; }
        public int SizeFlagsHorizontal { get; set; } = (int)SizeFlags.Fill;
        public float SizeFlagsStretchRatio { get; set; } = 1;
        public FocusModeEnum FocusMode { get; set; }
        public MouseFilterEnum MouseFilter { get; set; }
        public NodePath FocusNeighbourTop { get; set; } = new NodePath();
        public NodePath FocusNeighbourBottom { get; set; } = new NodePath();
        public NodePath FocusNeighbourLeft { get; set; } = new NodePath();
        public NodePath FocusNeighbourRight { get; set; } = new NodePath();

        public Vector2 RectGlobalPosition
        {
            // Only the RectPosition of Control ancestors is summed here, unlike Godot, which takes
            // the origin of the full global transform, including scale, rotation and Node2D
            // parents.
            get => RectPosition + (GetParent() is Control c ? c.RectGlobalPosition : Vector2.Zero);
            set => RectPosition = value - (GetParent() is Control c ? c.RectGlobalPosition : Vector2.Zero);
        }

        public Rect2 GetGlobalRect() => new Rect2(RectGlobalPosition, RectSize);
        public Vector2 GetParentAreaSize() => GetParent() is Control c ? c.RectSize : GetViewportRect().Size;
        /// <summary>
        /// The size is stored as given and keepMargins is ignored, unlike Godot, which raises each
        /// axis to the control's minimum size.
        /// </summary>
        public void SetSize(Vector2 size, bool keepMargins = false) => RectSize = size;

        public void AcceptEvent() => GetViewport()?.SetInputAsHandled();
        public void GrabFocus()
        {
            // FocusMode and visibility are not checked here, unlike Godot, which refuses focus to
            // a control whose focus mode is None.
            var v = GetViewport();
            if (v == null || v.focusOwner == this) return;
            var old = v.focusOwner;
            v.focusOwner = this;
            old?.EmitSignal("focus_exited");
            EmitSignal("focus_entered");
            v.EmitSignal("gui_focus_changed", this);
        }
        public bool HasFocus() => GetViewport()?.focusOwner == this;
        public Control GetFocusOwner() => GetViewport()?.focusOwner;

        public void AddConstantOverride(string name, int constant) => overrides["c:" + name] = constant;
        public void AddFontOverride(string name, Font font) => overrides["f:" + name] = font;
        public void AddColorOverride(string name, Color color) => overrides["k:" + name] = color;
        public void RemoveColorOverride(string name) => overrides.Remove("k:" + name);
        public bool HasConstant(string name, string type = "") => overrides.ContainsKey("c:" + name);
        /// <summary>
        /// With no override these give 0 and white, because no theme is consulted, unlike Godot,
        /// which falls back to the theme's value.
        /// </summary>
        public int GetConstant(string name, string type = "") => overrides.TryGetValue("c:" + name, out var v) ? (int)v : 0;
        public Color GetColor(string name, string type = "") => overrides.TryGetValue("k:" + name, out var v) ? (Color)v : Colors.White;
        // Without a theme each control gets its own dynamic font, as the game's scenes set one on every text control.
        public Font GetFont(string name, string type = "")
        {
            if (!overrides.TryGetValue("f:" + name, out var f)) overrides["f:" + name] = f = new DynamicFont { FontData = new DynamicFontData { FontPath = "res://default_font.ttf" } };
            return (Font)f;
        }

        internal virtual void GuiEvent(InputEvent @event) { }
    }

    public class ButtonGroup : Resource
    {
        internal readonly List<BaseButton> buttons = new List<BaseButton>();
    }

    public class BaseButton : Control
    {
        bool pressed, down;
        ButtonGroup group;
        public BaseButton() { FocusMode = FocusModeEnum.All; }
        public bool Disabled { get; set; }
        public bool ToggleMode { get; set; }
        public bool Pressed
        {
            get => pressed;
            set
            {
                // The value is stored even when ToggleMode is off, unlike Godot, where setting
                // Pressed on a button that is not in toggle mode does nothing.
                if (pressed == value) return;
                pressed = value;
                if (value && group != null) foreach (var b in group.buttons) if (b != this) b.Pressed = false;
                if (ToggleMode || group != null) EmitSignal("toggled", value);
            }
        }
        public ButtonGroup Group
        {
            get => group;
            // Joining a group turns ToggleMode on here, unlike Godot, where assigning a button
            // group leaves the toggle mode as it was.
            set { group?.buttons.Remove(this); group = value; group?.buttons.Add(this); if (group != null) ToggleMode = true; }
        }
        public bool IsHovered() => GetViewport()?.hovered == this;

        internal override void GuiEvent(InputEvent @event)
        {
            base.GuiEvent(@event);
            if (Disabled) return;
            bool isPress = @event is InputEventMouseButton mb ? mb.ButtonIndex == (int)ButtonList.Left : @event.IsAction("ui_accept");
            if (!isPress) return;
            if (@event.IsPressed()) { down = true; EmitSignal("button_down"); }
            else if (down) { down = false; EmitSignal("button_up"); Activate(); }
            AcceptEvent();
        }

        void Activate()
        {
            if (ToggleMode && !(group != null && pressed)) Pressed = !pressed;
            EmitSignal("pressed");
        }
    }

    public class Button : BaseButton
    {
        public string Text { get; set; } = "";
        public Texture Icon { get; set; }
    }

    public class CheckBox : Button { public CheckBox() { ToggleMode = true; } }

    public class TextureButton : BaseButton
    {
    }

    public class Label : Control
    {
        public enum AlignEnum { Left, Center, Right, Fill }
        public Label() { MouseFilter = MouseFilterEnum.Ignore; }
        public string Text { get; set; } = "";
        public AlignEnum Align { get; set; }
        public int VisibleCharacters { get; set; } = -1;
    }

    public class RichTextLabel : Control
    {
        string bbcode = "";
        public string BbcodeText { get => bbcode; set => bbcode = value ?? ""; }
        public string Text { get => System.Text.RegularExpressions.Regex.Replace(bbcode, @"\[[^\]]*\]", ""); set => bbcode = value ?? ""; }
        public int VisibleCharacters { get; set; } = -1;
    }

    public class LineEdit : Control
    {
        public LineEdit() { FocusMode = FocusModeEnum.All; }
        public string Text { get; set; } = "";
        public void SelectAll() { }
    }

    public class TextureRect : Control
    {
        public TextureRect() { MouseFilter = MouseFilterEnum.Pass; }
        // The scenes that would set these are not loaded, so nodes start with blank placeholder art.
        public Texture Texture { get; set; } = new Texture();
    }

    public class NinePatchRect : Control
    {
        public Texture Texture { get; set; } = new Texture();
        public Rect2 RegionRect { get; set; }
        public int PatchMarginLeft { get; set; }
        public int PatchMarginRight { get; set; }
        public int PatchMarginTop { get; set; }
        public int PatchMarginBottom { get; set; }
    }

    public class ColorRect : Control { public Color Color { get; set; } = Colors.White; }

    public class Range : Control
    {
        float value;
        public float MinValue { get; set; }
        public float MaxValue { get; set; } = 100;
        public float Value
        {
            get => value;
            // The value is only clamped, not snapped to Step, unlike Godot: with Step 1, setting
            // 2.6 keeps 2.6 here, where Godot stores 3.
            set { var v = Mathf.Clamp(value, MinValue, MaxValue); if (v == this.value) return; this.value = v; EmitSignal("value_changed", v); }
        }
        public float Step { get; set; } = 1;
    }

    public class Slider : Range
    {
        float pressValue;
        // The scenes that would lay it out are not loaded, so a slider starts with a plain width; its grabber has no art.
        public Slider() { FocusMode = FocusModeEnum.All; RectSize = new Vector2(100, 16); }

        // As the engine's horizontal slider: a left press sets the value from where it lands along the slider, its
        // release ends the drag; ui_left / ui_right step the value while the slider has focus.
        internal override void GuiEvent(InputEvent @event)
        {
            base.GuiEvent(@event);
            // Dragging with the mouse held and turning the wheel leave the value unchanged here,
            // and drag_started is never emitted, unlike Godot's slider.
            if (@event is InputEventMouseButton mb)
            {
                if (mb.ButtonIndex != (int)ButtonList.Left) return;
                if (mb.Pressed) { Value = MinValue + (mb.GlobalPosition.x - RectGlobalPosition.x) / RectSize.x * (MaxValue - MinValue); pressValue = Value; }
                else EmitSignal("drag_ended", Value != pressValue);
            }
            else if (@event.IsActionPressed("ui_left", true)) { Value -= Step; AcceptEvent(); }
            else if (@event.IsActionPressed("ui_right", true)) { Value += Step; AcceptEvent(); }
        }
    }

    /// <summary>
    /// These containers never size or place their children, unlike Godot's containers, which lay
    /// out their children whenever they change.
    /// </summary>
    public class Container : Control { }
    public class BoxContainer : Container { }
    public class HBoxContainer : BoxContainer { }
    public class VBoxContainer : BoxContainer { }
    public class CenterContainer : Container { }
    public class MarginContainer : Container { }
    public class GridContainer : Container { public int Columns { get; set; } = 1; }
    public class AspectRatioContainer : Container { public float Ratio { get; set; } = 1; }

    public class ScrollContainer : Container
    {
        /// <summary>
        /// This stub does not scroll, unlike Godot, which moves the scroll position so the control
        /// is shown.
        /// </summary>
        public void EnsureControlVisible(Control control) { }
    }

    public class TabContainer : Container
    {
        readonly HashSet<int> disabled = new HashSet<int>();
        int current;
        public int CurrentTab
        {
            get => current;
            set
            {
                // Any index is accepted and tab_changed is emitted even when the tab stays the
                // same, unlike Godot, which rejects an out-of-range index and emits tab_changed
                // only on a real change.
                current = value;
                var tabs = Tabs();
                for (int i = 0; i < tabs.Count; i++) tabs[i].Visible = i == value;
                EmitSignal("tab_changed", value);
            }
        }
        List<Control> Tabs() => GetChildren().OfType<Control>().ToList();
        public int GetTabCount() => Tabs().Count;
        public Control GetTabControl(int tabIdx) => tabIdx >= 0 && tabIdx < Tabs().Count ? Tabs()[tabIdx] : null;
        public void SetTabDisabled(int tabIdx, bool disabled) { if (disabled) this.disabled.Add(tabIdx); else this.disabled.Remove(tabIdx); }
        public bool GetTabDisabled(int tabIdx) => disabled.Contains(tabIdx);
    }

    public class Popup : Control
    {
        public Popup() { Visible = false; }
        public bool PopupExclusive { get; set; }
        /// <summary>
        /// The bounds are ignored, and the popup is visible before about_to_show fires, unlike
        /// Godot, which emits about_to_show first and then places and sizes the popup to the given
        /// rect.
        /// </summary>
        public void Popup_(Rect2? bounds = null) { Visible = true; EmitSignal("about_to_show"); }
        /// <summary>
        /// The size is ignored and nothing is centred here.
        /// </summary>
        public void PopupCentered(Vector2? size = null) => Popup_();
        /// <summary>
        /// This method hides the base one rather than overriding it, so calling Hide through a
        /// CanvasItem or Control reference, or setting Visible directly, skips popup_hide, unlike
        /// Godot, which emits it whenever the popup is hidden.
        /// </summary>
        public new void Hide() { if (!Visible) return; Visible = false; EmitSignal("popup_hide"); }
    }

    public class PopupPanel : Popup { }

    public class CPUParticles2D : Node2D
    {
        public enum EmissionShapeEnum { Point, Sphere, Rectangle, Points, DirectedPoints }
        public bool Emitting { get; set; } = true;
        public bool OneShot { get; set; }
        public int Amount { get; set; } = 8;
        public EmissionShapeEnum EmissionShape { get; set; }
        public Vector2 EmissionRectExtents { get; set; }
        public float EmissionSphereRadius { get; set; }
        public Vector2[] EmissionPoints { get; set; }
        public Vector2[] EmissionNormals { get; set; }
        public float InitialVelocity { get; set; }
        public float ScaleAmount { get; set; } = 1;
        public float Damping { get; set; }
        public float Angle { get; set; }
        public Vector2 Gravity { get; set; } = new Vector2(0, 98);
        public Color Color { get; set; } = Colors.White;
        public Texture Texture { get; set; } = new Texture();
        public void Restart() => Emitting = true;
    }

    public class AnimatedSprite : Node2D
    {
        public SpriteFrames Frames { get; set; }
        public string Animation { get; set; } = "default";
        public bool Playing { get; set; }
        public bool FlipH { get; set; }
        public void Play(string anim = "", bool backwards = false) { if (anim != "") Animation = anim; Playing = true; }
        public void Stop() => Playing = false;
    }

    public class Sprite : Node2D
    {
        public Texture Texture { get; set; } = new Texture();
        public Rect2 RegionRect { get; set; }
        public Vector2 Offset { get; set; }
    }

    public class Path2D : Node2D { public Curve2D Curve { get; set; } = new Curve2D(); }

    public class PathFollow2D : Node2D { public float Offset { get; set; } }

    public class AudioStreamPlayer : Node
    {
        public AudioStream Stream { get; set; }
        public bool Playing { get; private set; }
        public float VolumeDb { get; set; }
        public float PitchScale { get; set; } = 1;
        public string Bus { get; set; } = "Master";
        /// <summary>
        /// fromPosition is ignored, and Playing stays true until Stop, since no audio runs, unlike
        /// Godot, where it turns false and finished is emitted when the stream ends.
        /// </summary>
        public void Play(float fromPosition = 0) => Playing = Stream != null;
        public void Stop() => Playing = false;
    }
}
