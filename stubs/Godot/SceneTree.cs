// Stand-in for the Godot 3 engine API, which can't run here: the scene tree and its frame loop.
// Host use: fill SceneTree.SceneTable (res:// scene path -> script class of the scene's root; no .tscn files exist),
// and the three node tables below (what a scene file holds beyond its root's script), create a SceneTree, add autoload
// nodes under Root, ChangeScene(main scene), Init() (the root enters the tree: every _EnterTree, then every _Ready, as
// Godot starts), then call Iteration(delta) once per frame until it returns true (Quit).
// Input goes through Input.ParseInputEvent(ev) or Root.Input(ev, targetControl).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Godot
{
    public class SceneTree : MainLoop
    {
        public static readonly Dictionary<string, Type> SceneTable = new Dictionary<string, Type>();
        // Keyed "<scene root class>/<unique name>", read when such a node is first created: the script class it carries,
        // the unique name of the node it sits in, and the names of the buttons it holds.
        public static readonly Dictionary<string, Type> NodeScripts = new Dictionary<string, Type>();
        public static readonly Dictionary<string, string> NodeParents = new Dictionary<string, string>();
        public static readonly Dictionary<string, string[]> NodeButtons = new Dictionary<string, string[]>();
        internal static SceneTree Instance;
        internal static readonly List<Node> deleteQueue = new List<Node>();
        readonly List<SceneTreeTimer> timers = new List<SceneTreeTimer>();
        readonly FrameContext context = new FrameContext();
        Node pendingScene;
        bool hasPending, initialized;

        public Viewport Root { get; }
        public Node CurrentScene { get; set; }
        public bool Paused { get; set; }
        public bool QuitRequested { get; private set; }
        public int ExitCode { get; private set; }
        public ulong Frame { get; private set; }

        public SceneTree()
        {
            Instance = this;
            SynchronizationContext.SetSynchronizationContext(context);
            Root = new Viewport { Name = "root" };
        }

        public void Init()
        {
            if (initialized) return;
            initialized = true;
            if (hasPending) { hasPending = false; CurrentScene = pendingScene; Root.AddChild(pendingScene); pendingScene = null; }
            Root.Enter(this);
        }

        public Error ChangeScene(string path)
        {
            if (!SceneTable.ContainsKey(path)) { GD.PrintErr("ChangeScene: no scene for " + path); return Error.CantOpen; }
            return ChangeSceneTo(ResourceLoader.Load<PackedScene>(path));
        }

        public Error ChangeSceneTo(PackedScene packedScene)
        {
            pendingScene = packedScene.Instance();
            hasPending = true;
            return Error.Ok;
        }

        public Error ReloadCurrentScene() => CurrentScene == null ? Error.Unconfigured : ChangeScene(CurrentScene.Filename);

        public void Quit(int exitCode = -1)
        {
            QuitRequested = true;
            if (exitCode != -1) ExitCode = exitCode;
        }

        public SceneTreeTimer CreateTimer(float timeSec, bool pauseModeProcess = true)
        {
            var t = new SceneTreeTimer { left = timeSec, pauseModeProcess = pauseModeProcess };
            timers.Add(t);
            return t;
        }

        // Runs one frame; returns true once Quit was called.
        public bool Iteration(float delta)
        {
            Init();
            OS.ticksMsec += delta * 1000;
            EmitSignal("physics_frame");
            foreach (var n in Root.SelfAndBelow().ToList()) n.DoProcess(delta, true);
            EmitSignal("idle_frame");
            context.Run();
            foreach (var n in Root.SelfAndBelow().ToList()) n.DoProcess(delta, false);
            foreach (var t in timers.ToList())
            {
                if (Paused && !t.pauseModeProcess) continue;
                t.left -= delta;
                if (t.left > 0) continue;
                timers.Remove(t);
                t.EmitSignal("timeout");
            }
            Flush();
            Frame++;
            return QuitRequested;
        }

        internal void Flush()
        {
            context.Run();
            FlushDeferred();
            while (deleteQueue.Count > 0)
            {
                var q = deleteQueue.ToList();
                deleteQueue.Clear();
                foreach (var n in q) n.Free();
            }
            while (hasPending)
            {
                hasPending = false;
                var next = pendingScene;
                pendingScene = null;
                CurrentScene?.Free();
                CurrentScene = next;
                if (next != null) Root.AddChild(next);
                context.Run();
                FlushDeferred();
            }
        }

        class FrameContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Enqueue((d, state)); }
            public override void Send(SendOrPostCallback d, object state) => Post(d, state);
            public void Run()
            {
                while (true)
                {
                    (SendOrPostCallback d, object s) item;
                    lock (queue) { if (queue.Count == 0) return; item = queue.Dequeue(); }
                    try { item.d(item.s); }
                    catch (Exception e) { GD.RaiseUnhandled(e); }
                }
            }
        }
    }

    public class Viewport : Node
    {
        internal Control focusOwner, hovered;
        internal bool handled;
        public Vector2 Size { get; set; } = OS.WindowSize;
        public Vector2 GetMousePosition() => Godot.Input.mousePosition;
        public void WarpMouse(Vector2 toPosition) => Godot.Input.mousePosition = toPosition;
        public ViewportTexture GetTexture() => new ViewportTexture { size = Size };
        public Rect2 GetVisibleRect() => new Rect2(Vector2.Zero, Size);
        public void SetInputAsHandled() => handled = true;

        // Delivers an event as Godot does: _Input (last node first), then the GUI (target, or the control under the mouse,
        // or the focused control for other events), then _UnhandledInput.
        public void Input(InputEvent @event, Control target = null)
        {
            Godot.Input.Track(@event);
            handled = false;
            var nodes = SelfAndBelow().ToList();
            nodes.Reverse();
            foreach (var n in nodes) { if (handled) break; n.DoInput(@event, false); }
            if (!handled)
            {
                var pos = (@event as InputEventMouse)?.Position ?? Vector2.Zero;
                var c = target ?? (@event is InputEventMouse ? HitTest(pos, nodes) : focusOwner);
                if (@event is InputEventMouseMotion && c != hovered)
                {
                    var old = hovered;
                    hovered = c;
                    old?.EmitSignal("mouse_exited");
                    c?.EmitSignal("mouse_entered");
                }
                if (@event is InputEventMouseButton mb && mb.Pressed && c != null && c.FocusMode == Control.FocusModeEnum.All) c.GrabFocus();
                for (; c != null && !handled; c = c.GetParent() as Control)
                {
                    if (c.MouseFilter == Control.MouseFilterEnum.Ignore && c != target) continue;
                    Guard(() => c.EmitSignal("gui_input", @event));
                    Guard(() => c.GuiEvent(@event));
                    if (c.MouseFilter == Control.MouseFilterEnum.Stop && @event is InputEventMouse) handled = true;
                }
            }
            foreach (var n in nodes) { if (handled) break; n.DoInput(@event, true); }
            SceneTree.Instance?.Flush();
        }

        static Control HitTest(Vector2 pos, List<Node> nodesLastFirst) =>
            nodesLastFirst.OfType<Control>().FirstOrDefault(c => c.IsVisibleInTree() && c.MouseFilter != Control.MouseFilterEnum.Ignore && c.GetGlobalRect().HasPoint(pos));
    }
}
