/*
 * Wraps the GodotSteam native object in a Godot node that other code reaches at /root/SteamAPI.
 * Init must be called first: it sets the app ID environment, loads the native script, connects its
 * signals, runs initialization, and stores the object only on success. Each frame, _Process runs
 * the Steam callbacks. Once the current stats have arrived successfully, it drains the queue that
 * AddAchievement fills, so names queued early wait until then. Overlay visibility is mirrored from
 * a signal.
 */
namespace CardStuff.Utils
{
    using global::System;
    using global::System.Collections.Generic;
    using Godot;

    public class SteamAPI : Node
    {
        private const int SteamAppIDPlaceholder = 0;
        private const int SteamDemoAppIDPlaceholder = 0;

        private Queue<string> setAchievementsQueue = new Queue<string>();

        private Godot.Object steam;
        private bool initialStatsReceived = false;

        /// <summary>
        /// Exports with the "demo" feature tag use the demo app ID.
        /// </summary>
        private static int GetSteamAppID()
        {
            if (OS.HasFeature("demo"))
                return SteamDemoAppIDPlaceholder;
            return SteamAppIDPlaceholder;
        }

        public static SteamAPI GetInstance(Node node)
        {
            return node.GetNode<SteamAPI>("/root/SteamAPI");
        }

        /// <summary>
        /// Handler for current_stats_received. A result of 1 is Steam's OK result, and any other
        /// result leaves the queue waiting.
        /// </summary>
        public void CurrentStatsReceived(int game, int result, int user)
        {
            if (result == 1)
            {
                this.initialStatsReceived = true;
            }
        }

        public bool IsSteamBuild()
        {
            return OS.HasFeature("steam");
        }

        public bool IsFullSteamBuild()
        {
            return OS.HasFeature("steam") && !OS.HasFeature("demo");
        }

        public void Init(Node root)
        {
            // Set before steamInitEx so the Steam client sees which app is running.
            OS.SetEnvironment("SteamAppId", string.Format("{0}", GetSteamAppID()));
            OS.SetEnvironment("SteamGameId", string.Format("{0}", GetSteamAppID()));

            // we have to use the GDNative api due to Godot4's bugs with autoloads, icons, inheritance, in csharp: https://github.com/godotengine/godot/issues/46235
            var steam = ResourceLoader.Load<NativeScript>("res://addons/godotsteam/godotsteam.gdns").New() as Godot.Object;
            steam.Connect("current_stats_received", this, "CurrentStatsReceived", null, 0);
            steam.Connect("overlay_toggled", this, nameof(OverlayToggled));

            // The reply is a dictionary holding a numeric "status" and a "verbal" message.
            var response = steam.Call("steamInitEx", true, GetSteamAppID()) as Godot.Collections.Dictionary;
            var status = (int)response["status"];
            // Throwing here happens before this.steam is assigned, so the node stays inert.
            // _Process then does nothing, AddAchievement drops names, and the getters throw.
            if (status != (int)SteamInit.STATUS_OK)
            {
                throw new Exception(string.Format("Could not initialize Steam API: code: {0}, verbal: {1}", status, response["verbal"]));
            }

            this.setAchievementsQueue.Clear();

            // Assigned last, so a non-null field means initialization succeeded.
            this.steam = steam;
        }

        public override void _Process(float delta)
        {
            if (this.steam != null)
            {
                try
                {
                    // Signals such as current_stats_received and overlay_toggled are delivered
                    // through this call. Without it, the stats flag never becomes true.
                    this.steam.Call("run_callbacks");
                    if (this.initialStatsReceived)
                    {
                        // Drains the whole queue in one frame. A name whose setAchievement call
                        // fails is reported and not re-queued.
                        while (this.setAchievementsQueue.Count > 0)
                        {
                            var name = this.setAchievementsQueue.Dequeue();
                            if (!((bool)this.steam.Call("setAchievement", name)))
                            {
                                O11YHelper.Notify(this, new Exception("Could not set achievement " + name));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception stops the drain for this frame. A name already dequeued is
                    // lost, and the rest stay queued for the next frame.
                    O11YHelper.Notify(this, e);
                }
            }
        }

        /// <summary>
        /// Changed only by the overlay_toggled signal, so it reads false until the first toggle.
        /// </summary>
        private bool overlayActive;

        public void OverlayToggled(bool active, bool userInitiated, int appID) => overlayActive = active;

        public bool IsOverlayActive() => overlayActive;

        public void AddAchievement(string name)
        {
            // Names are silently dropped before a successful Init and in demo exports.
            if (this.steam != null && !OS.HasFeature("demo"))
                this.setAchievementsQueue.Enqueue(name);
        }

        public int GetSteamUserID()
        {
            // Both getters need a successful Init first.
            if (this.steam == null)
                throw new Exception("Could not get Steam User ID: steam not initialized");
            return (int)this.steam.Call("getSteamID");
        }

        public string GetSteamPersonaName()
        {
            if (this.steam == null)
                throw new Exception("Could not get Steam Persona Name: steam not initialized");
            return (string)this.steam.Call("getPersonaName");
        }
    }
}
