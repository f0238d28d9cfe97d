// Stand-in for the Godot 3 engine API, which can't run here: input events, the input map and the Input singleton.
using System.Collections.Generic;
using System.Linq;

namespace Godot
{
    public enum KeyList : long
    {
        Escape = 16777217, Tab, Backtab, Backspace, Enter, KpEnter, Insert, Delete, Pause, Print, Sysreq, Clear, Home, End,
        Left, Up, Right, Down, Pageup, Pagedown, Shift, Control, Meta, Alt, Capslock, Numlock, Scrolllock,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15, F16,
        Space = 32, Key0 = 48, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum ButtonList : long { Left = 1, Right = 2, Middle = 3, WheelUp = 4, WheelDown = 5, WheelLeft = 6, WheelRight = 7 }

    public class InputEvent : Resource
    {
        public virtual bool IsPressed() => false;
        public bool IsEcho() => this is InputEventKey k && k.Echo;
        public bool IsAction(string action, bool exactMatch = false) => InputMap.EventIsAction(this, action, exactMatch);
        public bool IsActionPressed(string action, bool allowEcho = false, bool exactMatch = false) => IsPressed() && (allowEcho || !IsEcho()) && IsAction(action, exactMatch);
        public bool IsActionReleased(string action, bool exactMatch = false) => !IsPressed() && IsAction(action, exactMatch);
    }

    public class InputEventWithModifiers : InputEvent
    {
        public bool Alt { get; set; }
        public bool Shift { get; set; }
        public bool Control { get; set; }
    }

    public class InputEventKey : InputEventWithModifiers
    {
        public bool Pressed { get; set; }
        public uint Scancode { get; set; }
        public bool Echo { get; set; }
        public override bool IsPressed() => Pressed;
    }

    public class InputEventMouse : InputEventWithModifiers
    {
        public int ButtonMask { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 GlobalPosition { get; set; }
    }

    public class InputEventMouseButton : InputEventMouse
    {
        public int ButtonIndex { get; set; }
        public bool Pressed { get; set; }
        public override bool IsPressed() => Pressed;
    }

    public class InputEventMouseMotion : InputEventMouse
    {
        public Vector2 Speed { get; set; }
    }

    public class InputEventAction : InputEvent
    {
        public string Action { get; set; } = "";
        public bool Pressed { get; set; }
        public override bool IsPressed() => Pressed;
    }

    public static class InputMap
    {
        /// <summary>
        /// Godot's default map also holds joypad events and more ui_ actions, such as ui_focus_prev
        /// and ui_home, but here only these keys are bound.
        /// </summary>
        static readonly Dictionary<string, List<InputEvent>> actions = new Dictionary<string, List<InputEvent>>
        {
            ["ui_accept"] = new List<InputEvent> { Key(KeyList.Enter), Key(KeyList.KpEnter), Key(KeyList.Space) },
            ["ui_select"] = new List<InputEvent> { Key(KeyList.Space) },
            ["ui_cancel"] = new List<InputEvent> { Key(KeyList.Escape) },
            ["ui_focus_next"] = new List<InputEvent> { Key(KeyList.Tab) },
            ["ui_left"] = new List<InputEvent> { Key(KeyList.Left) },
            ["ui_right"] = new List<InputEvent> { Key(KeyList.Right) },
            ["ui_up"] = new List<InputEvent> { Key(KeyList.Up) },
            ["ui_down"] = new List<InputEvent> { Key(KeyList.Down) },
        };

        static InputEventKey Key(KeyList k) => new InputEventKey { Scancode = (uint)k };

        public static bool HasAction(string action) => actions.ContainsKey(action);
        /// <summary>
        /// The deadzone is ignored, and an action that already exists is kept silently, where Godot
        /// reports an error.
        /// </summary>
        public static void AddAction(string action, float deadzone = 0.5f) { if (!actions.ContainsKey(action)) actions[action] = new List<InputEvent>(); }
        /// <summary>
        /// Godot reports an error when the action doesn't exist, but here the action is created
        /// first.
        /// </summary>
        public static void ActionAddEvent(string action, InputEvent @event) { AddAction(action); actions[action].Add(@event); }

        public static bool EventIsAction(InputEvent e, string action, bool exactMatch = false)
        {
            if (e is InputEventAction a) return a.Action == action;
            if (!actions.TryGetValue(action, out var list)) return false;
            return list.Any(m => m switch
            {
                InputEventKey mk => e is InputEventKey k && k.Scancode == mk.Scancode && (!exactMatch || (k.Alt == mk.Alt && k.Shift == mk.Shift && k.Control == mk.Control)),
                InputEventMouseButton mb => e is InputEventMouseButton b && b.ButtonIndex == mb.ButtonIndex,
                _ => false
            });
        }

        internal static IEnumerable<string> ActionsOf(InputEvent e) => e is InputEventAction a ? new[] { a.Action } : actions.Keys.Where(k => EventIsAction(e, k)).ToList();
    }

    public static class Input
    {

        static readonly HashSet<string> heldActions = new HashSet<string>();
        static readonly HashSet<int> mouseButtons = new HashSet<int>();
        internal static Vector2 mousePosition, lastMouseSpeed;
        static ulong Frame => SceneTree.Instance?.Frame ?? 0;
        // A press holds for the frame it comes in, as a player's click lasts a frame at least, even where the host
        // delivers its release before that frame runs.
        static readonly Dictionary<string, ulong> pressFrames = new Dictionary<string, ulong>();
        static bool PressedThisFrame(string key) => pressFrames.TryGetValue(key, out var f) && f == Frame;

        public static void ParseInputEvent(InputEvent @event)
        {
            if (SceneTree.Instance != null) SceneTree.Instance.Root.Input(@event);
            else Track(@event);
        }

        internal static void Track(InputEvent e)
        {
            foreach (var a in InputMap.ActionsOf(e)) Set(a, e.IsPressed());
            switch (e)
            {
                case InputEventMouseButton mb:
                    if (mb.Pressed) { mouseButtons.Add(mb.ButtonIndex); pressFrames["mouse" + mb.ButtonIndex] = Frame; }
                    else mouseButtons.Remove(mb.ButtonIndex);
                    mousePosition = mb.Position;
                    break;
                case InputEventMouseMotion mm: mousePosition = mm.Position; lastMouseSpeed = mm.Speed; break;
            }
        }

        static void Set(string action, bool pressed)
        {
            if (!pressed) heldActions.Remove(action);
            else if (heldActions.Add(action)) pressFrames[action] = Frame;
        }

        /// <summary>
        /// The strength is ignored, so no action strength is kept as Godot keeps it.
        /// </summary>
        public static void ActionPress(string action, float strength = 1) => Set(action, true);
        public static void ActionRelease(string action) => Set(action, false);
        public static bool IsActionPressed(string action) => heldActions.Contains(action) || PressedThisFrame(action);
        public static bool IsActionJustPressed(string action) => PressedThisFrame(action);
        public static bool IsMouseButtonPressed(int button) => mouseButtons.Contains(button) || PressedThisFrame("mouse" + button);
        public static Vector2 GetLastMouseSpeed() => lastMouseSpeed;
    }
}
