/*
 * Sends gameplay and app events through a node named GodotAnalyticsSingleton at the root of the
 * scene tree. Each helper looks that node up from the node it is given, builds an event name from
 * fixed text and IDs, and enqueues it. The singleton flushes its queue every 100 process frames
 * and frees each finished request node. Floor and room numbers arrive zero-based and are sent
 * one-based. GodotAnalytics takes both the client ID and the user ID from the OS unique ID.
 */
using System.Collections.Generic;
using Base.Card;
using Godot;

namespace CardStuff.Analytics {
    /// <summary>
    /// Names pass through SanitizeEventName when sent, so characters other than letters, digits and
    /// underscore become underscores. Anything past 40 characters is cut, which can drop the
    /// trailing floor or room numbers from long names.
    /// </summary>
    public static class GodotAnalyticsHelper {
        /// <summary>
        /// For example, floor 0 with target "t" gives "floor_started_t_1".
        /// </summary>
        public static void FloorStarted(Node node, int floor, string targetID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("floor_started_" + targetID + "_" + (floor + 1)));
        }

        public static void FloorWon(Node node, int floor, string targetID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("floor_won_" + targetID + "_" + (floor + 1)));
        }

        public static void RoomEntered(Node node, int floor, int room, string targetID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            // For example, floor 2, room 0 and target "t" give "room_entered_t_3_1".
            singleton.Track(new AnalyticsEvent("room_entered_" + targetID + "_" + (floor + 1) + "_" + (room + 1)));
        }

        public static void DungeonRunStarted(Node node, string heroClass, string targetID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            // The hero class ends the name, so run starts are split by target and by class.
            singleton.Track(new AnalyticsEvent("run_started_" + targetID + "_" + heroClass));
        }

        public static void DungeonRunLost(Node node, int floor, int room, string heroClass, string targetID, CardDataID[] deck) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            // The deck travels as a parameter, not in the name, joined with semicolons; three IDs
            // whose string forms are a, b and c give "a;b;c".
            singleton.Track(new AnalyticsEvent("run_lost_" + targetID + "_" + heroClass + "_" + (floor + 1) + "_" + (room + 1),
                new Dictionary<string, object> {
                    { "deck", string.Join(";", deck) },
                }));
        }

        public static void DungeonRunWon(Node node, string heroClass, string targetID, CardDataID[] deck) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            // Won runs carry the same deck parameter as lost runs but no floor or room.
            singleton.Track(new AnalyticsEvent("run_won_" + targetID + "_" + heroClass,
                new Dictionary<string, object> {
                    { "deck", string.Join(";", deck) },
                }));
        }

        public static void PuzzleWon(Node node, int index, string targetID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            // index is used as given, not shifted to one-based the way floors are.
            singleton.Track(new AnalyticsEvent("puzzle_won_" + targetID + "_" + index));
        }

        /// <summary>
        /// The card helpers differ only in prefix, and the ID's string form follows it directly.
        /// </summary>
        public static void CardAdd(Node node, CardDataID cardID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("card_add_" + cardID));
        }

        public static void PickBacktrackPunishment(Node node, CardDataID cardID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("backtrack_" + cardID));
        }

        public static void CardBuy(Node node, CardDataID cardID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("card_buy_" + cardID));
        }

        public static void CardRemove(Node node, CardDataID cardID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("card_remove_" + cardID));
        }

        public static void CardCombine(Node node, CardDataID cardID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("card_combine_" + cardID));
        }

        public static void CardUpgrade(Node node, CardDataID cardID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("card_upgrade_" + cardID));
        }

        /// <summary>
        /// Takes a Control, which is a kind of Node, unlike the other helpers.
        /// </summary>
        public static void CardTrade(Control node, CardDataID cardID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("card_trade_" + cardID));
        }

        public static void CardBanish(Node node, CardDataID cardID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("card_banish_" + cardID));
        }

        public static void Rested(Node node) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("rested"));
        }

        public static void AppOpened(Node node, string osName, string type, bool isDemo, string lang) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            // Builds osName_type, adds _demo for demo builds, then appends a fixed suffix; for
            // example, "X", "Y" and a demo build give "X_Y_demo" followed by that suffix.
            string param = osName + "_" + type + (isDemo ? "_demo" : "") + "_1.42";
            singleton.Track(new AnalyticsEvent("app_opened_" + param));
            // Every app-opened event is followed by a language event.
            AppLang(node, lang);
        }

        public static void AppLang(Node node, string lang) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("app_lang_" + lang));
        }

        public static void AcceptQuest(Node node, string questID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            // The quest helpers share one pattern: a quest_ prefix, the action, then the quest ID.
            singleton.Track(new AnalyticsEvent("quest_accept_" + questID));
        }

        public static void DeclineQuest(Node node, string questID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("quest_decline_" + questID));
        }

        public static void CompleteQuest(Node node, string questID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("quest_complete_" + questID));
        }

        public static void FailQuest(Node node, string questID) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("quest_fail_" + questID));
        }

        internal static void FullGameUnlocked(Node node) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            singleton.Track(new AnalyticsEvent("full_game_unlocked"));
        }

        internal static void FullGameUnlockError(Node node, int statusCode, string statusMessage) {
            GodotAnalyticsSingleton singleton = node.GetNode<GodotAnalyticsSingleton>("/root/GodotAnalyticsSingleton");
            // The status code and message go as parameters, so name sanitizing does not cut or
            // alter them.
            singleton.Track(new AnalyticsEvent("full_game_unlock_error", new Dictionary<string, object> {
                { "statusCode", statusCode },
                { "statusMessage", statusMessage },
            }));
        }
    }

    /// <summary>
    /// Both IDs are worked out the same way. HTML5 builds and a null or empty unique ID both fall
    /// back to "unknown_client".
    /// </summary>
    public class GodotAnalytics : Analytics {
        protected override string GetClientID() {
            if (OS.GetName() == "HTML5") {
                return "unknown_client";
            }

            string uniqueID = OS.GetUniqueId();
            if (uniqueID == null || uniqueID == "") {
                return "unknown_client";
            }

            return uniqueID;
        }

        protected override string GetUserID() {
            if (OS.GetName() == "HTML5") {
                return "unknown_client";
            }
            string uniqueID = OS.GetUniqueId();
            if (uniqueID == null || uniqueID == "") {
                return "unknown_client";
            }

            return uniqueID;
        }
    }

    public class GodotAnalyticsSingleton : Node {
        /// <summary>
        /// A single GodotAnalytics per singleton holds the event queue shared by every helper call.
        /// </summary>
        private readonly GodotAnalytics ga = new GodotAnalytics();

        private int i = 0;

        /// <summary>
        /// _Process runs once per frame, so the queue is sent on every 100th frame regardless of
        /// frame time.
        /// </summary>
        public override void _Process(float delta) {
            i++;
            if (i >= 100) {
                ga.Send(this);
                // Because the counter rises by one per frame, subtracting brings it back to 0
                // after each send.
                i -= 100;
            }
        }

        public void Track(AnalyticsEvent e) {
            ga.Track(e);
        }

        /// <summary>
        /// Called through the request_completed signal, with the request node bound as child. It
        /// removes and frees that node so request nodes do not pile up under the singleton.
        /// </summary>
        public void RequestCompleted(int result,
                int response_code,
                string[] headers,
                byte[] body,
                Godot.Node child) {
            // Removing it first detaches it at once; QueueFree leaves the actual freeing to Godot
            // later.
            RemoveChild(child);
            child.QueueFree();
        }
    }
}
