// Stand-in for the Godot 3 engine API, which can't run here: global helpers and engine singletons (audio and rendering do nothing).
using System;
using System.Collections.Generic;
using System.Text;

namespace Godot
{
    public class UnhandledExceptionArgs { public Exception Exception { get; internal set; } }

    public static class GD
    {
        public static event EventHandler<UnhandledExceptionArgs> UnhandledException;

        internal static void RaiseUnhandled(Exception e)
        {
            PrintErr(e.ToString());
            UnhandledException?.Invoke(null, new UnhandledExceptionArgs { Exception = e });
        }

        public static Resource Load(string path) => ResourceLoader.Load(path);
        public static T Load<T>(string path) where T : class => ResourceLoader.Load<T>(path);
        public static float Db2Linear(float db) => (float)Math.Exp(db * 0.11512925464970228420089957273422);
        public static float Linear2Db(float linear) => (float)(Math.Log(linear) * 8.6858896380650365530225783783321);
        public static void PrintErr(params object[] what) => Console.Error.WriteLine(string.Concat(what));
        public static void PushError(string message) => Console.Error.WriteLine(message);
    }

    public class RandomNumberGenerator : Reference
    {
        Random random = new Random();
        ulong seed;
        /// <summary>
        /// Godot's generator is PCG32, so the same seed gives other numbers here, since the seed is
        /// folded to an int for System.Random.
        /// </summary>
        public ulong Seed { get => seed; set { seed = value; random = new Random((int)(value ^ (value >> 32))); } }
        public float RandfRange(float from, float to) => from + (float)random.NextDouble() * (to - from);
    }

    public static class Engine
    {
        public static bool EditorHint { get; set; }
        public static int IterationsPerSecond { get; set; } = 60;
        // No platform singletons (stores, billing) exist here.
        public static bool HasSingleton(string name) => false;
        public static Object GetSingleton(string name) => null;
    }

    public static class Time
    {
        public static ulong GetTicksMsec() => OS.GetTicksMsec();
        public static Godot.Collections.Dictionary GetDateDictFromSystem(bool utc = false)
        {
            var d = utc ? DateTime.UtcNow : DateTime.Now;
            return new Godot.Collections.Dictionary { ["year"] = d.Year, ["month"] = d.Month, ["day"] = d.Day, ["weekday"] = (int)d.DayOfWeek, ["dst"] = !utc && d.IsDaylightSavingTime() };
        }
    }

    public static class TranslationServer
    {
        static string locale = "en";
        public static void SetLocale(string locale) => TranslationServer.locale = locale;
        public static string GetLocale() => locale;
        // No translation files are loaded, so every message translates to itself.
        public static string Translate(string message) => message;
    }

    public static class VisualServer
    {
        public static void CanvasItemSetZIndex(RID item, int zIndex) { }
        public static void CanvasItemSetZAsRelativeToParent(RID item, bool enabled) { }
        public static void SetDefaultClearColor(Color color) { }
    }

    public static class AudioServer
    {
        static readonly List<string> buses = new List<string> { "Master" };
        static readonly Dictionary<(int, int), AudioEffect> effects = new Dictionary<(int, int), AudioEffect>();
        /// <summary>
        /// A name that is no bus gives -1 in Godot, but this stub adds it as a new bus and returns
        /// its index, so an unknown name never fails.
        /// </summary>
        public static int GetBusIndex(string busName) { if (!buses.Contains(busName)) buses.Add(busName); return buses.IndexOf(busName); }
        public static void SetBusVolumeDb(int busIdx, float volumeDb) { }
        public static void SetBusEffectEnabled(int busIdx, int effectIdx, bool enabled) { }
        /// <summary>
        /// An index out of range gives an error and null in Godot, but here any pair of indices
        /// gives a high-shelf filter, made on first use and kept for that pair.
        /// </summary>
        public static AudioEffect GetBusEffect(int busIdx, int effectIdx) =>
            effects.TryGetValue((busIdx, effectIdx), out var e) ? e : effects[(busIdx, effectIdx)] = new AudioEffectHighShelfFilter();
    }

    public static class JavaScript
    {
        public static object Eval(string code, bool useGlobalExecutionContext = false) => null;
    }

    public static class Marshalls
    {
        public static string Utf8ToBase64(string utf8Str) => Convert.ToBase64String(Encoding.UTF8.GetBytes(utf8Str));
        public static string Base64ToUtf8(string base64Str) => Encoding.UTF8.GetString(Convert.FromBase64String(base64Str));
    }

    public static class StringExtensions
    {
        public static string Substr(this string instance, int from, int len) => instance.Substring(from, Math.Min(len, instance.Length - from));
        public static bool Empty(this string instance) => instance.Length == 0;
        public static string[] Split(this string instance, string divisor, bool allowEmpty = true) => instance.Split(divisor, allowEmpty ? StringSplitOptions.None : StringSplitOptions.RemoveEmptyEntries);
    }
}
