/*
 * Runs once at startup to set up platform services and pick the first scene, then reports an
 * app-opened analytics event. On desktop it first applies the saved fullscreen option. It then
 * initializes the IAP manager node, and the Steam API on Steam builds. Failures in either are
 * reported through O11YHelper.Notify and do not stop startup. Debug Windows builds resume a saved
 * run directly. Other builds open a level-editor level from the page URL on HTML5 when allowed, or
 * else the main menu.
 */
using System;
using CardStuff.Analytics;
using CardStuff.Service;
using CardStuff.Utils;
using Godot;
using JavaScript = Godot.JavaScript;

namespace CardStuff.Scene
{
    public class InitScene : Node
    {
        public override async void _Ready()
        {
            // Fullscreen is applied only on platforms other than HTML5, Android and iOS.
            if (OS.GetName() != "HTML5" && OS.GetName() != "Android" && OS.GetName() != "iOS")
            {
                OS.WindowFullscreen = OptionsService.GetOrDefault().Fullscreen;
            }

            try
            {
                // Awaited, so the IAP manager finishes initializing before any scene change is
                // requested below.
                await GetNode<IAPManager>(new NodePath("/root/IapManager")).Init();
            }
            catch (Exception e)
            {
                O11YHelper.Notify(this, e);
            }

            var steamApi = SteamAPI.GetInstance(this);
            if (steamApi.IsSteamBuild())
            {
                try
                {
                    // The Steam API is given the scene tree's root viewport.
                    steamApi.Init(GetTree().Root);
                }
                catch (Exception e)
                {
                    O11YHelper.Notify(this, e);
                }
            }

            // Debug Windows builds skip the main menu and load straight into a saved game when one
            // exists.
            if (OS.IsDebugBuild() && OS.GetName() == "Windows")
            {
                var startFromZone = -1;
                if (startFromZone >= 0)
                {
                    GameStateService.SetVideo(new VideoGameState(startFromZone));
                    GetTree().ChangeScene("res://scenes/root.tscn");
                }
                else
                {
                    try
                    {
                        // The dungeon run save is checked first, so when both a dungeon run and a
                        // puzzle save exist, the dungeon run is resumed.
                        if (SaveSystem.HasSave(GameType.DungeonRun))
                        {
                            var (dungeonRunState, ingameState) = SaveSystem.LoadDungeonRun();
                            GameStateService.SetDungeonRun(dungeonRunState);
                            if (ingameState != null)
                                GetTree().ChangeScene("res://scenes/root.tscn");
                            else
                                GetTree().ChangeScene("res://scenes/root.tscn");
                        }
                        else if (SaveSystem.HasSave(GameType.Puzzle))
                        {
                            var (puzzleState, _ingameState) = SaveSystem.LoadPuzzle();
                            GameStateService.SetPuzzle(puzzleState);
                            GetTree().ChangeScene("res://scenes/root.tscn");
                        }
                        else
                        {
                            GetTree().ChangeScene("res://scenes/main_menu.tscn");
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception while loading deletes both save types, so a broken save is
                        // not loaded again on the next start. The map scene is then opened and the
                        // error reported.
                        SaveSystem.DeleteSave(GameType.Puzzle);
                        SaveSystem.DeleteSave(GameType.DungeonRun);
                        GetTree().ChangeScene("res://scenes/map.tscn");
                        O11YHelper.Notify(this, e);
                    }
                }
            }
            else
            {
                // special state for level editor play
                if (OS.GetName() == "HTML5" && // only HTML5 for now
                    UnlockUtils.AllowLeveleditor() &&
                    TryReadFullURL(out var fullUrl) &&
                    LeveleditorScene.ParseLevelContentFromString(fullUrl) is {} cards
                   )
                {
                    // The URL-loaded level is played with the "knight" hero, the name "unnamed"
                    // and a null level ID, unlike browser levels, which carry the server's ID.
                    GameStateService.SetLevel(new PlayCustomLevelGameState(cards, "knight", "unnamed", null));
                    // Any stored level save is dropped before switching to the new custom level
                    // state.
                    SaveSystem.DeleteSave(GameType.Level);
                    GetTree().ChangeScene("res://scenes/root.tscn");
                }
                else
                {
                    GetTree().ChangeScene("res://scenes/main_menu.tscn");
                }
            }
            
            // This analytics event is sent on every path, after the scene change has been
            // requested.
            var osName = OS.GetName();
            // The platform is reported as "steam" only when the "steam" feature tag is present.
            var platform = OS.HasFeature("steam") ? "steam" : "other";
            var isDemo = UnlockUtils.GetAppType() == AppType.Demo;
            
            GodotAnalyticsHelper.AppOpened(this, osName, platform, isDemo, OptionsService.GetOrDefault().Language);
        }

        /// <summary>
        /// Returns true with the browser's window.location.href only when the JavaScript evaluation
        /// yields a string. Any other result, or an exception from the call, gives false and a null
        /// url.
        /// </summary>
        private static bool TryReadFullURL(out string url)
        {
            try
            {
                if (JavaScript.Eval("window.location.href;") is string href)
                {
                    url = href;
                    return true;
                }
                url = null;
                return false;
            }
            catch
            {
                // maybe not HTML5?
                url = null;
                return false;
            }
        }
    }
}
