// Stand-in for the Godot 3 engine API, which can't run here: OS, File, Directory and paths, on real files.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Godot
{
    public static class OS
    {
        public enum ScreenOrientationEnum { Landscape, Portrait, ReverseLandscape, ReversePortrait, SensorLandscape, SensorPortrait, Sensor }

        // Engine time follows the frames the SceneTree runs (the host runs them faster than the wall clock).
        internal static double ticksMsec;
        // Where user:// and res:// point; the host may set them.
        public static string UserDataDir { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "godot", "app_userdata", "CardStuff");
        public static string ResourceDir { get; set; } = Environment.CurrentDirectory;

        public static bool WindowFullscreen { get; set; }
        public static bool WindowMaximized { get; set; }
        public static Vector2 WindowSize { get; set; } = new Vector2(1920, 1080);
        public static ScreenOrientationEnum ScreenOrientation { get; set; }
        public static string Clipboard { get; set; } = "";

        /// <summary>
        /// Godot answers these by the platform and build it runs on, but this stub always names
        /// X11, never reports a debug build and knows no feature tag.
        /// </summary>
        public static string GetName() => "X11";
        public static bool IsDebugBuild() => false;
        public static bool HasFeature(string tagName) => false;
        public static string GetEnvironment(string variable) => Environment.GetEnvironmentVariable(variable) ?? "";
        public static bool SetEnvironment(string variable, string value) { Environment.SetEnvironmentVariable(variable, value); return true; }
        public static ulong GetUnixTime() => (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        public static ulong GetTicksMsec() => (ulong)ticksMsec;
        public static string GetUserDataDir() => UserDataDir;
        public static string GetUniqueId() => Environment.MachineName;
        public static string GetProcessorName() => Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "";
        // As the engine on Linux: LC_ALL, then LC_MESSAGES, then LANG ("ja_JP.UTF-8" gives "ja"); "en" where none is set.
        public static string GetLocaleLanguage() => new[] { "LC_ALL", "LC_MESSAGES", "LANG" }.Select(Environment.GetEnvironmentVariable).FirstOrDefault(v => !string.IsNullOrEmpty(v))?.Split('_', '.', '@')[0] ?? "en";
        public static Rect2 GetWindowSafeArea() => new Rect2(Vector2.Zero, WindowSize);
        /// <summary>
        /// Godot opens the URI with the system's default program, but this stub opens nothing and
        /// still reports Ok.
        /// </summary>
        public static Error ShellOpen(string uri) => Error.Ok;

        // Runs the program on this machine: blocking returns its exit code, otherwise its process id; -1 when it can't start.
        public static int Execute(string path, string[] arguments, bool blocking = true, Godot.Collections.Array output = null, bool readStderr = false, bool openConsole = false)
        {
            try
            {
                var psi = new ProcessStartInfo(path) { UseShellExecute = false, RedirectStandardOutput = blocking && output != null, RedirectStandardError = blocking && output != null && readStderr };
                foreach (var a in arguments ?? new string[0]) psi.ArgumentList.Add(a);
                var p = Process.Start(psi);
                if (!blocking) return p.Id;
                var text = psi.RedirectStandardOutput ? p.StandardOutput.ReadToEnd() + (readStderr ? p.StandardError.ReadToEnd() : "") : null;
                p.WaitForExit();
                if (output != null && text != null) output.Add(text);
                return p.ExitCode;
            }
            catch (Exception e) when (e is System.ComponentModel.Win32Exception || e is InvalidOperationException || e is FileNotFoundException)
            {
                return -1;
            }
        }
    }

    public static class ProjectSettings
    {
        public static string GlobalizePath(string path)
        {
            if (path.StartsWith("user://")) return Path.Combine(System.IO.Directory.CreateDirectory(OS.UserDataDir).FullName, path.Substring(7));
            if (path.StartsWith("res://")) return Path.Combine(OS.ResourceDir, path.Substring(6));
            return path;
        }
        public static bool LoadResourcePack(string pack, bool replaceFiles = true, int offset = 0) => false;
    }

    public class File : Reference
    {
        public enum ModeFlags { Read = 1, Write = 2 }
        FileStream stream;

        public Error Open(string path, ModeFlags flags)
        {
            Close();
            var p = ProjectSettings.GlobalizePath(path);
            try
            {
                if (flags == ModeFlags.Read)
                {
                    if (!System.IO.File.Exists(p)) return Error.FileNotFound;
                    stream = new FileStream(p, FileMode.Open, FileAccess.Read);
                }
                else
                {
                    if (!System.IO.Directory.Exists(Path.GetDirectoryName(p))) return Error.FileBadPath;
                    stream = new FileStream(p, FileMode.Create, FileAccess.ReadWrite);
                }
                return Error.Ok;
            }
            catch (UnauthorizedAccessException) { return Error.FileNoPermission; }
            catch (IOException) { return Error.FileCantOpen; }
        }

        public void Close() { stream?.Dispose(); stream = null; }
        public bool FileExists(string path) => System.IO.File.Exists(ProjectSettings.GlobalizePath(path));
        public ulong GetLen() => (ulong)(stream?.Length ?? 0);
        public ulong GetPosition() => (ulong)(stream?.Position ?? 0);
        public byte Get8() { var b = stream.ReadByte(); return b < 0 ? (byte)0 : (byte)b; }
        public string GetAsText() { stream.Position = 0; var buf = new byte[stream.Length]; stream.ReadExactly(buf); return System.Text.Encoding.UTF8.GetString(buf); }
        public void StoreBuffer(byte[] buffer) => stream.Write(buffer, 0, buffer.Length);
        public void StoreString(string @string) => StoreBuffer(System.Text.Encoding.UTF8.GetBytes(@string));
    }

    public class Directory : Reference
    {
        string current;
        List<string> listing;
        int index;
        bool currentIsDir;

        public Error Open(string path)
        {
            var p = ProjectSettings.GlobalizePath(path);
            if (!System.IO.Directory.Exists(p)) return Error.CantOpen;
            current = p;
            return Error.Ok;
        }

        public Error ListDirBegin(bool skipNavigational = false, bool skipHidden = false)
        {
            if (current == null) return Error.Unconfigured;
            // Names come sorted in ordinal order, where Godot gives them unsorted, in the file
            // system's own order.
            listing = (skipNavigational ? new string[0] : new[] { ".", ".." })
                .Concat(System.IO.Directory.GetFileSystemEntries(current).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal))
                .Where(n => !skipHidden || !n.StartsWith(".") || n == "." || n == "..").ToList();
            index = 0;
            return Error.Ok;
        }

        public string GetNext()
        {
            if (listing == null || index >= listing.Count) { currentIsDir = false; return ""; }
            var n = listing[index++];
            currentIsDir = System.IO.Directory.Exists(Path.Combine(current, n));
            return n;
        }

        public bool CurrentIsDir() => currentIsDir;

        string Abs(string path) => path.Contains("://") || Path.IsPathRooted(path) ? ProjectSettings.GlobalizePath(path) : Path.Combine(current ?? OS.ResourceDir, path);

        public bool DirExists(string path) => System.IO.Directory.Exists(Abs(path));
        public bool FileExists(string path) => System.IO.File.Exists(Abs(path));
        public Error MakeDirRecursive(string path) { System.IO.Directory.CreateDirectory(Abs(path)); return Error.Ok; }

        public Error Remove(string path)
        {
            var p = Abs(path);
            try
            {
                if (System.IO.File.Exists(p)) System.IO.File.Delete(p);
                else if (System.IO.Directory.Exists(p)) System.IO.Directory.Delete(p);
                else return Error.Failed;
                return Error.Ok;
            }
            catch (IOException) { return Error.Failed; }
        }
    }
}
