using System;
using System.Collections.Generic;
using CardStuff.Utils;
using Godot;
using Newtonsoft.Json;

namespace CardStuff.Service
{
    public static class MetaSaveSystem {
        /// <summary>
        /// Save reads this to name its file, while LoadOrDefault names "10" directly, so the two
        /// must change together.
        /// </summary>
        public static string LatestVersion = "10";

        public static void Save(MetaSaveStateV10 ss) {
            var jsonSettings = BuildJsonSettings();
            var json = JsonConvert.SerializeObject(ss, Formatting.Indented, jsonSettings);

            var save = new global::Godot.File();
            var version = LatestVersion;
            var name = "meta";
            save.Open("user://" + name + "_v" + version, File.ModeFlags.Write);
            // The file holds the zipped bytes of the JSON, not the text itself, so only _LoadRaw's
            // unzip step can read it back.
            save.StoreBuffer(ZipUtils.Zip(json));
            save.Close();

            // Debug builds also keep a readable copy beside the zipped file, and LoadOrDefault
            // never reads it.
            if (OS.IsDebugBuild()) {
                var v2 = new global::Godot.File();
                v2.Open("user://" + name + "_v" + version + "_uncompressed.json", File.ModeFlags.Write);
                v2.StoreString(json);
                v2.Close();
            }
        }

        public static MetaSaveStateV10 LoadOrDefault() {
            // Candidates run newest first, so a version-10 file wins even if older files remain
            // beside it. Each older entry loads its own file and upgrades it one version at a
            // time. The last entry builds a fresh state with hero "knight", target "paltryTower"
            // and a new Guid.
            var list = new List<Func<MetaSaveStateV10>>() {
                () => _Load<MetaSaveStateV10>("10"),
                () => V9ToV10(_Load<MetaSaveStateV9>("9")),
                () => V9ToV10(V8ToV9(_Load<MetaSaveStateV8>("8"))),
                () => V9ToV10(V8ToV9(V7ToV8(_Load<MetaSaveStateV7>("7")))),
                () => V9ToV10(V8ToV9(V7ToV8(V6ToV7(_Load<MetaSaveStateV6>("6"))))),
                () => V9ToV10(V8ToV9(V7ToV8(V6ToV7(V5ToV6(_Load<MetaSaveStateV5>("5")))))),
                () => new MetaSaveStateV10(
                    new Dictionary<string, string[]>(),
                    new Dictionary<string, string[]>(),
                    new string[] { },
                    "knight",
                    "paltryTower",
                    new Dictionary<string, string>(),
                    new string[] {},
                    new Dictionary<string, int>(),
                    new Dictionary<string, int>(),
                    new Dictionary<string, int>(),
                    Guid.NewGuid().ToString(),
                    "",
                    new Dictionary<string, int>(),
                    new HashSet<Guid>(),
                    new Dictionary<string, string[]>())
            };

            // The exception filter swallows failures from every entry but the last, and the loop
            // moves on to the next entry. An exception from the final default entry propagates to
            // the caller.
            for (var i = 0; i < list.Count; i++) {
                try {
                    var ret = list[i]();
                    return ret;
                } catch (Exception) when (i != list.Count - 1) {
                }
            }

            // Reached only if the list were empty, because each failure before the last continues
            // the loop and the last entry either returns or throws.
            throw new Exception("Should never happen");
        }

        /// <summary>
        /// Each upgrade step hands the previous fields over by reference and creates only the
        /// fields the new version adds, here empty highscore and streak maps.
        /// </summary>
        private static MetaSaveStateV6 V5ToV6(MetaSaveStateV5 vMinus1) {
            var highscores = new Dictionary<string, int>();
            var streaks = new Dictionary<string, int>();
            return new MetaSaveStateV6(vMinus1.UnlockedTargets, vMinus1.BeatTargets, vMinus1.UnlockedHeroes, vMinus1.SelectedHero, vMinus1.SelectedTargetID, vMinus1.MiscTriggers, highscores, streaks);
        }
        private static MetaSaveStateV7 V6ToV7(MetaSaveStateV6 vMinus1) {
            var cardLevels = new Dictionary<string, int>();
            return new MetaSaveStateV7(vMinus1.UnlockedTargets, vMinus1.BeatTargets, vMinus1.UnlockedHeroes, vMinus1.SelectedHero, vMinus1.SelectedTargetID, vMinus1.MiscTriggers, vMinus1.Highscores, vMinus1.Streaks, cardLevels);
        }
        private static MetaSaveStateV8 V7ToV8(MetaSaveStateV7 vMinus1) {
            var startingDecks = new Dictionary<string, string>();
            return new MetaSaveStateV8(vMinus1.UnlockedTargets, vMinus1.BeatTargets, vMinus1.UnlockedHeroes, vMinus1.SelectedHero, vMinus1.SelectedTargetID, startingDecks, vMinus1.MiscTriggers, vMinus1.Highscores, vMinus1.Streaks, vMinus1.CardLevels);
        }
        private static MetaSaveStateV9 V8ToV9(MetaSaveStateV8 vMinus1) {
            var fauxUserID = Guid.NewGuid().ToString();
            var miscDictionary = new Dictionary<string, int>();
            var completedLevels = new HashSet<Guid>();
            return new MetaSaveStateV9(vMinus1.UnlockedTargets, vMinus1.BeatTargets, vMinus1.UnlockedHeroes, vMinus1.SelectedHero, vMinus1.SelectedTargetID, vMinus1.SelectedStartingDecks, vMinus1.MiscTriggers, vMinus1.Highscores, vMinus1.Streaks, vMinus1.CardLevels, fauxUserID, miscDictionary, completedLevels);
        }
        private static MetaSaveStateV10 V9ToV10(MetaSaveStateV9 vMinus1) {
            var levelFlavourTexts = new Dictionary<string, string[]>();
            var username = "";
            // Arguments are positional: the empty username goes twelfth, after FauxUserID, and the
            // flavour-text map goes last. These are the same slots the default entry in
            // LoadOrDefault fills with "" and an empty map.
            return new MetaSaveStateV10(vMinus1.UnlockedTargets, vMinus1.BeatTargets, vMinus1.UnlockedHeroes, vMinus1.SelectedHero, vMinus1.SelectedTargetID, vMinus1.SelectedStartingDecks, vMinus1.MiscTriggers, vMinus1.Highscores, vMinus1.Streaks, vMinus1.CardLevels, vMinus1.FauxUserID, username, vMinus1.MiscDictionary, vMinus1.CompletedLevels, levelFlavourTexts);
        }

        public static string _LoadRaw(string version) {
            var save = new global::Godot.File();
            var name = "meta";
            // A missing or unopenable file throws here, which LoadOrDefault treats as a signal to
            // try the next older version.
            if (save.Open("user://" + name + "_v" + version, File.ModeFlags.Read) != Error.Ok) {
                throw new Exception();
            }

            var bytes = new byte[save.GetLen()];
            var i = 0;
            // Copies the file one byte at a time until the read position reaches the length, so
            // the buffer is filled exactly.
            while (save.GetPosition() < save.GetLen()) {
                bytes[i++] = save.Get8();
            }

            save.Close();
            var json = ZipUtils.Unzip(bytes);
            return json;
        }

        static S _Load<S>(string version) {
            var json = _LoadRaw(version);
            var jsonSettings = BuildJsonSettings();
            var data = JsonConvert.DeserializeObject<S>(json, jsonSettings);
            // Content that deserializes to null, such as the JSON literal null, counts as a failed
            // load, just like a missing file.
            if (data == null) {
                throw new Exception();
            }

            return data;
        }

        static JsonSerializerSettings BuildJsonSettings() {
            return new JsonSerializerSettings();
        }
    }
}
