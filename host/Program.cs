// Does the engine's part that Godot plays and no more: reads project.godot, creates the autoloads under /root, maps each
// scene path to the script class of that scene (the .tscn files are not in the repository; Scenes stands in for them),
// starts the main scene and runs frames. Commands come on standard input, one a line:
// tick N, press NODE, click NODE, key NAME, action NAME, show, quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Godot;

public class GameHost
{
    public static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>
    {
    };

    public readonly SceneTree Tree;
    readonly StringBuilder output = new StringBuilder();

    public GameHost(string projectDir, string userDir)
    {
        OS.ResourceDir = projectDir;
        OS.UserDataDir = userDir;
        Directory.CreateDirectory(userDir);
        var types = System.Reflection.Assembly.Load("CardStuff").GetTypes();
        Type Script(string name) => types.FirstOrDefault(t => t.Name == name && typeof(Node).IsAssignableFrom(t));
        foreach (var (path, cls) in Scenes) if (Script(cls) is Type t) SceneTree.SceneTable[path] = t;
        Tree = new SceneTree();
        string section = "", mainScene = null;
        foreach (var raw in File.ReadAllLines(Path.Combine(projectDir, "project.godot")))
        {
            var line = raw.Trim();
            if (line.StartsWith("[")) { section = line.Trim('[', ']'); continue; }
            var eq = line.IndexOf('=');
            if (eq < 0 || line.StartsWith(";")) continue;
            string key = line.Substring(0, eq), value = line.Substring(eq + 1).Trim('"');
            if (section == "application" && key == "run/main_scene") mainScene = value;
            if (section != "autoload") continue;
            var type = Script(Path.GetFileNameWithoutExtension(value.TrimStart('*'))) ?? Script(key);
            if (type == null) { GD.PrintErr("autoload " + key + ": no script " + value); continue; }
            var node = (Node)Activator.CreateInstance(type);
            node.Name = key;
            Tree.Root.AddChild(node);
        }
        Tree.ChangeScene(mainScene);
        Tree.Init();
    }

    public bool Quit => Tree.QuitRequested;

    public string Run(string command)
    {
        output.Clear();
        var parts = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "";
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "tick":
                for (int i = int.TryParse(arg, out var n) ? n : 1; i > 0 && !Tree.Iteration(1 / 60f); i--) { }
                break;
            case "press":
            case "click":
                if (!(Find(arg) is Control c)) { output.AppendLine("no control " + arg); break; }
                var at = c.GetGlobalRect().Position + c.RectSize / 2;
                if (parts[0] == "press") Deliver(p => new InputEventAction { Action = "ui_accept", Pressed = p }, c);
                else Deliver(p => new InputEventMouseButton { ButtonIndex = (int)ButtonList.Left, Pressed = p, Position = at, GlobalPosition = at }, c);
                break;
            case "key":
                if (!Enum.TryParse<KeyList>(arg, true, out var key)) { output.AppendLine("no key " + arg); break; }
                Deliver(p => new InputEventKey { Scancode = (uint)key, Pressed = p }, null);
                break;
            case "action":
                Deliver(p => new InputEventAction { Action = arg, Pressed = p }, null);
                break;
            case "show":
                Show();
                break;
            case "quit":
                Tree.Quit();
                break;
            default:
                output.AppendLine("unknown command " + parts[0]);
                break;
        }
        return output.ToString();
    }

    void Deliver(Func<bool, InputEvent> make, Control target)
    {
        Tree.Root.Input(make(true), target);
        Tree.Root.Input(make(false), target);
    }

    Node Find(string name)
    {
        var scene = Tree.CurrentScene;
        if (scene == null) return null;
        return scene.GetNodeOrNull(name) ?? Below(Tree.Root).FirstOrDefault(n => n.Name == name && n.IsInsideTree() && (!(n is CanvasItem ci) || ci.IsVisibleInTree()));
    }

    static IEnumerable<Node> Below(Node n) => n.GetChildren().Cast<Node>().SelectMany(c => new[] { c }.Concat(Below(c)));

    void Show()
    {
        var scene = Tree.CurrentScene;
        output.AppendLine("scene: " + (scene?.GetType().Name ?? "none"));
        foreach (var n in Below(Tree.Root).OfType<Control>().Where(c => c.IsVisibleInTree()))
        {
            var text = n is Button b ? "[" + b.Text + "]" : n is Label l ? l.Text : n is RichTextLabel r ? r.Text : null;
            if (n is BaseButton && !(n is Button)) text = "[" + n.Name + "]";
            if (!string.IsNullOrWhiteSpace(text)) output.AppendLine(n.Name + ": " + text.Replace("\n", " "));
        }
    }

    public static int Main(string[] args)
    {
        string userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "cardstuff");
        for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--user-dir") userDir = args[i + 1];
        var dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "project.godot"))) dir = Path.GetDirectoryName(dir);
        var host = new GameHost(dir ?? Environment.CurrentDirectory, userDir);
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null) Console.Write(host.Run(line));
        return host.Tree.ExitCode;
    }
}
