// Stand-in for the Godot 3 engine API, which can't run here: the node tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Godot
{
    public class NodePath
    {
        readonly string path;
        public NodePath() : this("") { }
        public NodePath(string path) { this.path = path ?? ""; }
        public static implicit operator NodePath(string from) => new NodePath(from);
        public static implicit operator string(NodePath from) => from?.path;
        public override string ToString() => path;
    }

    public class Node : Object
    {
        public enum PauseModeEnum { Inherit, Stop, Process }
        public const int NotificationWmQuitRequest = 1006, NotificationWmGoBackRequest = 1007;

        internal Node parent;
        internal readonly List<Node> children = new List<Node>();
        internal SceneTree tree;
        internal bool readyDone, autoCreated;
        string name;

        public string Name { get => name ?? GetType().Name; set => name = value; }
        public Node Owner { get; set; }
        public string Filename { get; set; } = "";
        public PauseModeEnum PauseMode { get; set; }

        public virtual void _EnterTree() { }
        public virtual void _ExitTree() { }
        public virtual void _Ready() { }
        public virtual void _Process(float delta) { }
        public virtual void _PhysicsProcess(float delta) { }
        public virtual void _Input(InputEvent @event) { }
        public virtual void _UnhandledInput(InputEvent @event) { }

        public SceneTree GetTree() => tree;
        public Viewport GetViewport() { for (var n = this; n != null; n = n.parent) if (n is Viewport v) return v; return null; }
        public bool IsInsideTree() => tree != null;
        public Node GetParent() => parent;
        // An auto-created node asked for its parent as a container type gets one between it and the node it hangs under.
        public T GetParent<T>() where T : class
        {
            // Godot's GetParent<T> only casts the parent and throws on a wrong type. Here a parent
            // of the wrong type gives null, unless this node was auto-created, in which case a new
            // parent of the requested type is spliced in above it.
            if (parent is T || !autoCreated || parent == null || !typeof(Node).IsAssignableFrom(typeof(T))) return parent as T;
            var wrapper = (Node)Activator.CreateInstance(ConcreteType(typeof(T)));
            wrapper.Name = typeof(T).Name;
            wrapper.autoCreated = wrapper.readyDone = true;
            wrapper.Owner = Owner;
            wrapper.tree = tree;
            wrapper.parent = parent;
            parent.children[parent.children.IndexOf(this)] = wrapper;
            wrapper.children.Add(this);
            parent = wrapper;
            return (T)(object)wrapper;
        }
        public int GetChildCount() => children.Count;
        /// <summary>
        /// A negative index counts from the end here, so -1 is the last child. Godot 3 reports an
        /// error and returns null for any index outside 0..count-1.
        /// </summary>
        public Node GetChild(int idx) => children[idx < 0 ? children.Count + idx : idx];
        public T GetChild<T>(int idx) where T : class => (T)(object)GetChild(idx);
        public Godot.Collections.Array GetChildren() => new Godot.Collections.Array(children);

        public void AddChild(Node node, bool legibleUniqueName = false)
        {
            // Godot prints an error and leaves the node where it is, but this stub throws.
            // legibleUniqueName is ignored, and a name that clashes gets '@' plus the child count
            // plus one.
            if (node.parent != null) throw new InvalidOperationException($"Can't add child '{node.Name}' to '{Name}', already has a parent '{node.parent.Name}'.");
            if (children.Any(c => c.Name == node.Name)) node.Name = node.Name + "@" + (children.Count + 1);
            node.parent = this;
            children.Add(node);
            if (tree != null) node.Enter(tree);
        }

        public void RemoveChild(Node node)
        {
            // Godot reports an error for a node that is not a child; here the call just returns.
            if (node.parent != this) return;
            if (tree != null) node.Exit();
            children.Remove(node);
            node.parent = null;
        }

        public void MoveChild(Node childNode, int toPosition)
        {
            children.Remove(childNode);
            // After removal, the position is clamped to 0..count and a negative one counts from
            // the end. With three other children, -1 gives 3 + 1 - 1 = 3, which puts the node
            // last. Godot 3 rejects positions outside 0..count with an error.
            children.Insert(Math.Max(0, Math.Min(toPosition < 0 ? children.Count + 1 + toPosition : toPosition, children.Count)), childNode);
        }

        public void Raise() { if (parent != null) parent.MoveChild(this, parent.children.Count - 1); }

        /// <summary>
        /// Enter and Exit never pass a lifecycle notification to _Notification, while Godot sends
        /// enter-tree, ready and exit-tree notifications there.
        /// </summary>
        internal void Enter(SceneTree t)
        {
            tree = t;
            Guard(_EnterTree);
            t.EmitSignal("node_added", this);
            foreach (var c in children.ToList()) if (c.parent == this) c.Enter(t);
            if (!readyDone && tree != null) { readyDone = true; Guard(_Ready); EmitSignal("ready"); }
        }

        internal void Exit()
        {
            foreach (var c in children.ToList()) c.Exit();
            Guard(_ExitTree);
            EmitSignal("tree_exiting");
            var t = tree;
            tree = null;
            if (GetViewport() is Viewport v && v.focusOwner == this) v.focusOwner = null;
            t?.EmitSignal("node_removed", this);
        }

        public void QueueFree()
        {
            if (queued || freed) return;
            queued = true;
            SceneTree.deleteQueue.Add(this);
        }

        public override void Free()
        {
            if (freed) return;
            parent?.RemoveChild(this);
            foreach (var c in children.ToList()) c.Free();
            base.Free();
        }

        public void PropagateNotification(int what)
        {
            Guard(() => _Notification(what));
            foreach (var c in children.ToList()) c.PropagateNotification(what);
        }

        public NodePath GetPath()
        {
            var parts = new List<string>();
            for (var n = this; n != null; n = n.parent) parts.Insert(0, n.Name);
            return (tree != null ? "/" : "") + string.Join("/", parts);
        }

        public Node GetNodeOrNull(NodePath path) => Walk(path, null);
        public T GetNodeOrNull<T>(NodePath path) where T : class => Walk(path, null) as T;
        public Node GetNode(NodePath path) => GetNode<Node>(path);

        // A node that no scene file supplies is created on its first GetNode<T> (scenes are not loaded here).
        public T GetNode<T>(NodePath path) where T : class
        {
            if (string.IsNullOrEmpty(path)) return null;
            // For a path that resolves to nothing, Godot prints an error and gives null; Walk here
            // builds the missing nodes instead.
            var n = Walk(path, ConcreteType(typeof(T)));
            if (n is T t) return t;
            if (!n.autoCreated) throw new InvalidCastException($"Node '{path}' is {n.GetType().Name}, not {typeof(T).Name}");
            return (T)(object)Replace(n, ConcreteType(typeof(T)));
        }

        Node Walk(string p, Type create)
        {
            if (string.IsNullOrEmpty(p)) return null;
            Node at = this;
            if (p.StartsWith("/"))
            {
                if (tree == null) return null;
                at = tree.Root;
                p = p == "/root" ? "" : p.StartsWith("/root/") ? p.Substring(6) : null;
                if (p == null) return null;
            }
            var parts = p.Split('/', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length && at != null; i++)
            {
                var seg = parts[i];
                if (seg == ".") continue;
                if (seg == "..") { at = at.parent; continue; }
                bool unique = seg.StartsWith("%");
                var name = seg.TrimStart('%');
                var scope = unique ? Scope(at) : at;
                var next = at.children.FirstOrDefault(c => c.Name == name && !unique)
                    ?? (unique ? AllBelow(scope).FirstOrDefault(c => c.Name == name && c.Owner == scope) : null);
                if (next == null && create != null)
                {
                    // Created under the node that asks (a popup's controls hide with it), or where the node table puts it.
                    var key = scope.GetType().Name + "/" + name;
                    var type = i == parts.Length - 1 ? create : typeof(CanvasItem).IsAssignableFrom(create) ? typeof(Control) : typeof(Node);
                    if (unique && SceneTree.NodeScripts.TryGetValue(key, out var script) && type.IsAssignableFrom(script)) type = script;
                    var under = unique && SceneTree.NodeParents.TryGetValue(key, out var p2) ? scope.Walk("%" + p2, typeof(Control)) : at;
                    next = (Node)Activator.CreateInstance(type);
                    next.Name = name;
                    next.autoCreated = true;
                    next.Owner = unique ? scope : Scope(this);
                    if (unique && SceneTree.NodeButtons.TryGetValue(key, out var buttons))
                        foreach (var b in buttons) next.AddChild(new Button { Name = b, autoCreated = true, Owner = scope });
                    under.AddChild(next);
                }
                at = next;
            }
            return at;
        }

        // Where %Name resolves: a scene root (an instanced scene or a script class) owns its unique names, other nodes use their owner's.
        static Node Scope(Node n) => n.Owner == null || n.Filename != "" || n.GetType().Assembly != typeof(Node).Assembly ? n : n.Owner;

        static Type ConcreteType(Type t)
        {
            if (!t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null) return t;
            if (t.IsAssignableFrom(typeof(Control))) return typeof(Control);
            throw new InvalidOperationException($"Can't create a node of type {t.Name}");
        }

        // Swaps an auto-created node for one of the requested type, keeping its place, children and state.
        static Node Replace(Node old, Type type)
        {
            var n = (Node)Activator.CreateInstance(type);
            for (var t = old.GetType(); t != typeof(object); t = t.BaseType)
                if (t.IsAssignableFrom(type))
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, f.GetValue(old));
            typeof(Node).GetField(nameof(children), BindingFlags.Instance | BindingFlags.NonPublic).SetValue(old, new List<Node>());
            foreach (var c in n.children) c.parent = n;
            if (n.parent != null) n.parent.children[n.parent.children.IndexOf(old)] = n;
            foreach (var d in AllBelow(n)) if (d.Owner == old) d.Owner = n;
            old.parent = null;
            old.tree = null;
            old.freed = true;
            if (n.tree != null)
            {
                n.Guard(n._EnterTree);
                n.tree.EmitSignal("node_added", n);
                n.Guard(n._Ready);
            }
            return n;
        }

        static IEnumerable<Node> AllBelow(Node n) => n.children.SelectMany(c => new[] { c }.Concat(AllBelow(c)));

        internal bool CanProcess()
        {
            if (tree == null || !tree.Paused) return true;
            for (var n = this; n != null; n = n.parent)
                if (n.PauseMode != PauseModeEnum.Inherit) return n.PauseMode == PauseModeEnum.Process;
            return false;
        }

        internal IEnumerable<Node> SelfAndBelow() => new[] { this }.Concat(children.ToList().SelectMany(c => c.SelfAndBelow()));

        internal virtual void InternalProcess(float delta) { }

        internal void DoProcess(float delta, bool physics)
        {
            if (tree == null || freed || !CanProcess()) return;
            if (physics) Guard(() => _PhysicsProcess(delta));
            else { InternalProcess(delta); Guard(() => _Process(delta)); }
        }

        internal void DoInput(InputEvent ev, bool unhandled)
        {
            if (tree == null || freed || !CanProcess()) return;
            if (unhandled) Guard(() => _UnhandledInput(ev));
            else Guard(() => _Input(ev));
        }

        internal void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { GD.RaiseUnhandled(e); }
        }
    }

    public class MainLoop : Object
    {
        public const int NotificationWmQuitRequest = 1006, NotificationWmGoBackRequest = 1007;
    }

    public class Timer : Node
    {
        public float WaitTime { get; set; } = 1;
        public bool OneShot { get; set; }
        float left;
        bool running;
        public void Start(float timeSec = -1) { if (timeSec > 0) WaitTime = timeSec; left = WaitTime; running = true; }
        internal override void InternalProcess(float delta)
        {
            if (!running) return;
            left -= delta;
            if (left > 0) return;
            if (OneShot) running = false; else left += WaitTime;
            EmitSignal("timeout");
        }
    }

    public class SceneTreeTimer : Reference
    {
        internal float left;
        internal bool pauseModeProcess;
    }
}
