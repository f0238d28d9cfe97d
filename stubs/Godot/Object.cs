// Stand-in for the Godot 3 engine API, which can't run here: Object, signals, attributes and shared enums.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Godot
{
    public class Object : IDisposable
    {
        class Connection { public Object Target; public string Method; public object[] Binds; }

        readonly Dictionary<string, List<Connection>> connections = new Dictionary<string, List<Connection>>();
        readonly Dictionary<string, List<SignalAwaiter>> awaiters = new Dictionary<string, List<SignalAwaiter>>();
        internal bool freed;
        static readonly List<(Object, string, object[])> deferred = new List<(Object, string, object[])>();

        public static bool IsInstanceValid(Object instance) => instance != null && !instance.freed;

        public virtual void Free() => freed = true;
        /// <summary>
        /// Dispose does nothing here, while Godot's Dispose releases the native object handle.
        /// </summary>
        public void Dispose() { }
        public virtual void _Notification(int what) { }

        public Error Connect(string signal, Object target, string method, Godot.Collections.Array binds = null, uint flags = 0)
        {
            // flags is ignored, so deferred and one-shot connections fire at once and stay
            // connected, unlike in Godot.
            if (IsConnected(signal, target, method)) return Error.InvalidParameter;
            if (!connections.TryGetValue(signal, out var list)) connections[signal] = list = new List<Connection>();
            list.Add(new Connection { Target = target, Method = method, Binds = binds?.Cast<object>().ToArray() ?? new object[0] });
            return Error.Ok;
        }

        public void Disconnect(string signal, Object target, string method)
        {
            // Disconnecting a pair that is not connected does nothing here, while Godot reports an
            // error.
            if (connections.TryGetValue(signal, out var list)) list.RemoveAll(c => c.Target == target && c.Method == method);
        }

        public bool IsConnected(string signal, Object target, string method) =>
            connections.TryGetValue(signal, out var list) && list.Any(c => c.Target == target && c.Method == method);

        public void EmitSignal(string signal, params object[] args)
        {
            if (connections.TryGetValue(signal, out var list))
                foreach (var c in list.ToList())
                {
                    if (IsInstanceValid(c.Target)) c.Target.Call(c.Method, args.Concat(c.Binds).ToArray());
                }
            if (awaiters.TryGetValue(signal, out var aw))
            {
                awaiters.Remove(signal);
                foreach (var a in aw) a.Complete(args);
            }
        }

        public SignalAwaiter ToSignal(Object source, string signal)
        {
            var a = new SignalAwaiter();
            if (!source.awaiters.TryGetValue(signal, out var list)) source.awaiters[signal] = list = new List<SignalAwaiter>();
            list.Add(a);
            return a;
        }

        public object Call(string method, params object[] args)
        {
            args = args ?? new object[0];
            var ms = Methods(method);
            if (ms.Count == 0) { GD.PrintErr($"Call: no method '{method}' on {GetType().Name}"); return null; }
            var mi = ms.FirstOrDefault(m => m.GetParameters().Length == args.Length)
                ?? ms.FirstOrDefault(m => m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
                ?? ms[0];
            var ps = mi.GetParameters();
            var a = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                a[i] = i < args.Length ? ConvertArg(args[i], ps[i].ParameterType) : ps[i].IsOptional ? ps[i].DefaultValue : null;
            try { return mi.Invoke(this, a); }
            catch (TargetInvocationException e) { ExceptionDispatchInfoThrow(e.InnerException); throw; }
        }

        static void ExceptionDispatchInfoThrow(Exception e) => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();

        static object ConvertArg(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(v));
            if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(v, t);
            return v;
        }

        public void CallDeferred(string method, params object[] args) { lock (deferred) deferred.Add((this, method, args)); }

        internal static void FlushDeferred()
        {
            while (true)
            {
                List<(Object, string, object[])> batch;
                lock (deferred) { if (deferred.Count == 0) return; batch = deferred.ToList(); deferred.Clear(); }
                foreach (var (o, m, a) in batch) if (IsInstanceValid(o)) o.Call(m, a);
            }
        }

        MemberInfo Member(string property) =>
            (MemberInfo)GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase)
            ?? GetType().GetField(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);

        public object Get(string property) => Member(property) switch
        {
            PropertyInfo p => p.GetValue(this),
            FieldInfo f => f.GetValue(this),
            _ => null
        };

        public void Set(string property, object value)
        {
            switch (Member(property))
            {
                case PropertyInfo p: p.SetValue(this, ConvertArg(value, p.PropertyType)); break;
                case FieldInfo f: f.SetValue(this, ConvertArg(value, f.FieldType)); break;
            }
        }

        List<MethodInfo> Methods(string name)
        {
            var l = new List<MethodInfo>();
            for (var t = GetType(); t != null; t = t.BaseType)
                l.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !l.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
            return l;
        }

        internal bool queued;
    }

    public class Reference : Object { }

    public class SignalAwaiter : INotifyCompletion
    {
        object[] result;
        Action continuation;
        public bool IsCompleted { get; private set; }
        public SignalAwaiter GetAwaiter() => this;
        public object[] GetResult() => result;
        public void OnCompleted(Action c) { if (IsCompleted) c(); else continuation += c; }
        internal void Complete(object[] args)
        {
            result = args;
            IsCompleted = true;
            var c = continuation;
            continuation = null;
            c?.Invoke();
        }
    }

    public struct RID { internal ulong id; }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(PropertyHint hint = PropertyHint.None, string hintString = "") { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ToolAttribute : Attribute { }

    public enum PropertyHint { None, MultilineText = 17, PlaceholderText = 18 }

    public enum Error
    {
        Ok = 0, Failed = 1, Unconfigured = 3, FileNotFound = 7, FileBadPath = 9, FileNoPermission = 10, FileCantOpen = 12,
        FileCantWrite = 13, CantOpen = 19, InvalidParameter = 31, Busy = 44
    }
}
