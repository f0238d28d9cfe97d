// Does the engine's part that Godot plays and no more: reads project.godot, creates the autoloads under /root, maps each
// scene path to the script class of that scene (the .tscn files are not in the repository; Scenes and the node tables
// stand in for them),
// starts the main scene and runs frames. Commands come on standard input, one a line:
// tick N, press NODE, click NODE, key NAME, action NAME, show (a pressed toggle as "[x] Name"), quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Godot;
using Directory = System.IO.Directory;
using File = System.IO.File;

/// <summary>
/// Drives the game from text commands. The constructor loads the game assembly and copies the scene
/// and node tables into SceneTree's shared tables. It then adds a root node for each autoload in
/// project.godot whose script resolves, sets the main scene and calls Init. Run turns one command
/// into frame steps, press-and-release input pairs or a dump of visible controls, and returns the
/// text it gathered. Main finds the project folder and feeds standard input to Run until quit or
/// the end of input.
/// </summary>
public class GameHost
{
    /// <summary>
    /// Values resolve by full or bare type name, and a class that is not found leaves its path out
    /// of SceneTree.SceneTable with no message. Two paths share FloatingNode.
    /// </summary>
    public static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>
    {
        ["res://scenes/init.tscn"] = "CardStuff.Scene.InitScene",
        ["res://scenes/main_menu.tscn"] = "MainMenuScene",
        ["res://scenes/unlock.tscn"] = "CardStuff.Scene.UnlockScene",
        ["res://scenes/choose_hero.tscn"] = "CardStuff.Scene.ChooseHeroScene",
        ["res://scenes/training_cellar.tscn"] = "CardStuff.Scene.TrainingCellarScene",
        ["res://scenes/map.tscn"] = "CardStuff.Scene.MapScene",
        ["res://scenes/choose.tscn"] = "CardStuff.Scene.ChooseScene",
        ["res://scenes/floor_transition.tscn"] = "FloorTransitionScene",
        ["res://scenes/root.tscn"] = "IngameScene",
        ["res://scenes/win_target.tscn"] = "CardStuff.Scene.WinTargetScene",
        ["res://scenes/win.tscn"] = "CampfireScene",
        ["res://scenes/add_cards.tscn"] = "AddCardsScene",
        ["res://scenes/tax_collector.tscn"] = "CardStuff.Scene.TaxCollectorScene",
        ["res://scenes/bestiary.tscn"] = "BestiaryScene",
        ["res://scenes/arsenal.tscn"] = "ArsenalScene",
        ["res://scenes/card_library.tscn"] = "CardLibraryScene",
        ["res://scenes/options.tscn"] = "CardStuff.Scene.OptionsScene",
        ["res://scenes/credits.tscn"] = "CreditsScene",
        ["res://scenes/level_browser.tscn"] = "CardStuff.Scene.LevelBrowserScene",
        ["res://scenes/leveleditor.tscn"] = "LeveleditorScene",
        ["res://scenes/run_lost_popup.tscn"] = "CardStuff.Scene.RunLostPopupScene",
        ["res://scenes/tutorial_lost_popup.tscn"] = "CardStuff.Scene.TutorialLostPopupScene",
        ["res://scenes/username_popup.tscn"] = "CardStuff.Scene.UsernamePopupScene",
        ["res://scenes/level_submit_popup.tscn"] = "CardStuff.Scene.LevelSubmitPopupScene",
        ["res://scenes/level_feedback_popup.tscn"] = "CardStuff.Scene.LevelFeedbackPopupScene",
        ["res://scenes/level_name_popup.tscn"] = "CardStuff.Scene.LevelNamePopupScene",
        ["res://scenes/ingame_choose_room_popup.tscn"] = "IngameChooseRoomPopupScene",
        ["res://scenes/ingame_add_cards_popup.tscn"] = "CardStuff.Nodes.IngameAddCardsPopupNode",
        ["res://scenes/buy_card_popup.tscn"] = "CardStuff.Nodes.BuyCardPopupNode",
        ["res://scenes/trade_card_popup.tscn"] = "CardStuff.Nodes.TradeCardPopupNode",
        ["res://scenes/remove_card_popup.tscn"] = "CardStuff.Nodes.RemoveCardPopupNode",
        ["res://scenes/upgrade_card_popup.tscn"] = "CardStuff.Nodes.UpgradeCardPopupNode",
        ["res://scenes/collector_popup.tscn"] = "CardStuff.Nodes.CollectorPopupNode",
        ["res://scenes/jeweler_popup.tscn"] = "CardStuff.Nodes.JewelerPopupNode",
        ["res://scenes/apothecary_popup.tscn"] = "CardStuff.Nodes.ApothecaryPopupNode",
        ["res://scenes/peddler_popup.tscn"] = "CardStuff.Nodes.PeddlerPopupNode",
        ["res://scenes/quest_giver_popup.tscn"] = "CardStuff.Nodes.QuestGiverPopupNode",
        ["res://scenes/card.tscn"] = "CardNode",
        ["res://scenes/board_location.tscn"] = "BoardLocationNode",
        ["res://scenes/projectile.tscn"] = "ProjectileNode",
        ["res://scenes/keyword_info.tscn"] = "KeywordInfoNode",
        ["res://scenes/card_focus.tscn"] = "CardFocusNode",
        ["res://scenes/speech_bubble.tscn"] = "CardStuff.Nodes.SpeechbubbleNode",
        ["res://scenes/telegraphed_move_indicator.tscn"] = "CardStuff.Nodes.TelegraphedMoveIndicatorNode",
        ["res://scenes/quest_icon.tscn"] = "QuestIconNode",
        ["res://scenes/floating_text.tscn"] = "CardStuff.Nodes.FloatingNode",
        ["res://scenes/floating_damage_number.tscn"] = "CardStuff.Nodes.FloatingNode",
    };

    // What the scene files hold beyond their roots' scripts, keyed "<scene class>/<unique name>": the script a named child
    // carries, the popup a control sits in, and the level buttons of each accessibility row (levels 0 to 3, a plain choice).
    public static readonly Dictionary<string, string> NodeScripts = new Dictionary<string, string>
    {
        ["OptionsScene/UnlockPopup"] = "CardStuff.Nodes.UnlockContentPopupNode",
        ["IngameScene/MenuPopup"] = "CardStuff.Nodes.IngameMenuPopupNode",
    };
    /// <summary>
    /// Six IngameScene menu controls and two LeveleditorScene ones are each mapped to MenuPopup, so
    /// "IngameScene/Surrender" gives "MenuPopup".
    /// </summary>
    public static readonly Dictionary<string, string> NodeParents =
        new[] { "Surrender", "EditLevel", "ExitLevel", "ToMainMenu", "RestartRoom", "Continue" }.Select(n => "IngameScene/" + n)
            .Concat(new[] { "LeveleditorScene/Exit", "LeveleditorScene/Continue" }).ToDictionary(k => k, _ => "MenuPopup");
    /// <summary>
    /// Each row gets four buttons, the row name plus 0 to 3, so
    /// "RunAccessibilityOptionsPopupNode/HeroHealth" gives HeroHealth0 through HeroHealth3.
    /// </summary>
    public static readonly Dictionary<string, string[]> NodeButtons =
        new[] { "MonsterAttack", "MonsterHealth", "NumMonsters", "AutoEquipStarterWeapon", "Backtracking", "HeroHealth" }
            .ToDictionary(r => "RunAccessibilityOptionsPopupNode/" + r, r => Enumerable.Range(0, 4).Select(l => r + l).ToArray());

    public readonly SceneTree Tree;
    /// <summary>
    /// Cleared at the start of each Run, so a reply holds only that command's text.
    /// </summary>
    readonly StringBuilder output = new StringBuilder();

    /// <summary>
    /// Throws if the CardStuff assembly or projectDir/project.godot is missing.
    /// </summary>
    public GameHost(string projectDir, string userDir)
    {
        OS.ResourceDir = projectDir;
        OS.UserDataDir = userDir;
        Directory.CreateDirectory(userDir);
        // Game types come first, so on a name clash the game's class wins.
        var types = System.Reflection.Assembly.Load("CardStuff").GetTypes().Concat(typeof(Node).Assembly.GetTypes()).ToList();
        // Matches the full or bare name among Node subclasses only; the first match wins, and it
        // gives null if there is none.
        Type Script(string name) => types.FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(Node).IsAssignableFrom(t));
        foreach (var (path, cls) in Scenes) if (Script(cls) is Type t) SceneTree.SceneTable[path] = t;
        foreach (var (key, cls) in NodeScripts) if (Script(cls) is Type t) SceneTree.NodeScripts[key] = t;
        foreach (var (key, parent) in NodeParents) SceneTree.NodeParents[key] = parent;
        foreach (var (key, buttons) in NodeButtons) SceneTree.NodeButtons[key] = buttons;
        Tree = new SceneTree();
        // Keys before the first header fall under the empty section and are ignored.
        string section = "", mainScene = null;
        foreach (var raw in File.ReadAllLines(Path.Combine(projectDir, "project.godot")))
        {
            var line = raw.Trim();
            if (line.StartsWith("[")) { section = line.Trim('[', ']'); continue; }
            var eq = line.IndexOf('=');
            // Blank lines, lines without '=' and ';' comments are skipped.
            if (eq < 0 || line.StartsWith(";")) continue;
            // Split at the first '=', so a value may itself contain '='.
            string key = line.Substring(0, eq), value = line.Substring(eq + 1).Trim('"');
            if (section == "application" && key == "run/main_scene") mainScene = value;
            if (section != "autoload") continue;
            var type = Script(Path.GetFileNameWithoutExtension(value.TrimStart('*'))) ?? Script(key);
            if (type == null) { GD.PrintErr("autoload " + key + ": no script " + value); continue; }
            // Needs a public parameterless constructor, or Activator throws.
            var node = (Node)Activator.CreateInstance(type);
            // Added in file order under its key, so it sits at /root/<key>.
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
        // A limit of two keeps the rest of the line whole, so a node name may contain spaces.
        var parts = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "";
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "tick":
                // The count defaults to 1 if it is missing or not a number, and zero or less runs
                // nothing; each frame is 1/60 s and the loop stops once Iteration returns true, so
                // "tick 120" covers at most two seconds.
                for (int i = int.TryParse(arg, out var n) ? n : 1; i > 0 && !Tree.Iteration(1 / 60f); i--) { }
                break;
            case "press":
            case "click":
                // Hidden and absent controls both give this message, and nothing is sent.
                if (!(Find(arg) is Control c)) { output.AppendLine("no control " + arg); break; }
                // A card takes clicks on its input catcher.
                if (parts[0] == "click") c = Below(c).OfType<Control>().FirstOrDefault(n => n.Name == "InputCatcher") ?? c;
                // Centre of the global rectangle of the target, after any swap to its input
                // catcher: position (100, 40) and size (80, 20) give (140, 50).
                var at = c.GetGlobalRect().Position + c.RectSize / 2;
                if (parts[0] == "press") Deliver(p => new InputEventAction { Action = "ui_accept", Pressed = p }, c);
                else Deliver(p => new InputEventMouseButton { ButtonIndex = (int)ButtonList.Left, Pressed = p, Position = at, GlobalPosition = at }, c);
                break;
            case "key":
                // Case is ignored; Enum.TryParse also accepts a number, even one that names no
                // member.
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

    /// <summary>
    /// Sends a press and then its release; make is called twice, so each is a separate event
    /// object.
    /// </summary>
    void Deliver(Func<bool, InputEvent> make, Control target)
    {
        Tree.Root.Input(make(true), target);
        Tree.Root.Input(make(false), target);
    }

    /// <summary>
    /// Tries the path relative to the current scene, then each node under the root with that exact
    /// name, depth first, and the first visible Control wins. The walk is lazy, so it runs only if
    /// the path gives no visible control.
    /// </summary>
    Node Find(string name)
    {
        var scene = Tree.CurrentScene;
        if (scene == null) return null;
        // A player reaches only a control that is visible in the tree.
        return new[] { scene.GetNodeOrNull(name) }.Concat(Below(Tree.Root).Where(n => n.Name == name))
            .FirstOrDefault(n => n is Control c && c.IsVisibleInTree());
    }

    /// <summary>
    /// Depth first, each child followed by its descendants; n itself is excluded.
    /// </summary>
    static IEnumerable<Node> Below(Node n) => n.GetChildren().Cast<Node>().SelectMany(c => new[] { c }.Concat(Below(c)));

    /// <summary>
    /// Prints the scene class, then for each visible control in tree order its bare name if that
    /// starts with Card_, and "Name: text" when it has text.
    /// </summary>
    void Show()
    {
        var scene = Tree.CurrentScene;
        output.AppendLine("scene: " + (scene?.GetType().Name ?? "none"));
        foreach (var n in Below(Tree.Root).OfType<Control>().Where(c => c.IsVisibleInTree()))
        {
            var text = n is Label l ? l.Text : n is RichTextLabel r ? r.Text : null;
            var name = n is Button b && b.Text != "" ? b.Text : n.Name;
            // A Button named StartButton with text Start prints "StartButton: [Start]", or
            // "StartButton: [x] Start" when pressed.
            if (n is BaseButton bb) text = bb.Pressed ? "[x] " + name : "[" + name + "]";
            if (n.Name.StartsWith("Card_")) output.AppendLine(n.Name);
            // Newlines become spaces to keep one entry per line, and blank text prints nothing.
            if (!string.IsNullOrWhiteSpace(text)) output.AppendLine(n.Name + ": " + text.Replace("\n", " "));
        }
    }

    public static int Main(string[] args)
    {
        string userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "cardstuff");
        // The last --user-dir wins; one given last with no value is ignored.
        for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--user-dir") userDir = args[i + 1];
        var dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "project.godot"))) dir = Path.GetDirectoryName(dir);
        var host = new GameHost(dir ?? Environment.CurrentDirectory, userDir);
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null) Console.Write(host.Run(line));
        return host.Tree.ExitCode;
    }
}
