using Godot;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft;
using Newtonsoft.Json;

namespace CardStuff.Service
{
    public static class MetaSaveSystem
    {
        /// <summary>
        /// Used only by Save to choose the file name; the loaders name their versions with literal
        /// strings, so raising this also needs a new loader and converter. The field is static but
        /// not readonly.
        /// </summary>
        public static string LatestVersion = "10";

        // Uncompressed is stored as packed string, not array of bytes
        public static string GetSavegamePath(string slot, string version, bool uncompressed)
        {
            string uncompressedPostfix = uncompressed ? "_uncompressed.json" : "";
            string slotPrefix = slot == null ? "" : slot + "/";
            return $"user://{slotPrefix}meta_v{version}{uncompressedPostfix}";
        }

        /// <summary>
        /// Serializes to indented JSON; Marshal and Unmarshal both take their settings from
        /// BuildJsonSettings so that writing and reading agree.
        /// </summary>
        private static string Marshal(MetaSaveStateV10 ss)
        {
            var settings = BuildJsonSettings();
            return JsonConvert.SerializeObject(ss, Formatting.Indented, settings);
        }
        /// <summary>
        /// Json.NET can build the readonly-field state classes through their single public
        /// constructor, matching parameter names to JSON property names.
        /// </summary>
        private static S Unmarshal<S>(string str)
        {
            var settings = BuildJsonSettings();
            return JsonConvert.DeserializeObject<S>(str, settings);
        }
        /// <summary>
        /// A text-safe form of the state that UnmarshalFromBase64String reverses. Save does not use
        /// it.
        /// </summary>
        public static string MarshalToBase64String(MetaSaveStateV10 ss)
        {
            return (Marshalls.Utf8ToBase64(Marshal(ss)));
        }
        public static MetaSaveStateV10 UnmarshalFromBase64String(string s)
        {
            return Unmarshal<MetaSaveStateV10>(Marshalls.Base64ToUtf8(s));
        }

        public static void Save(MetaSaveStateV10 ss)
        {
            string output = Marshal(ss);

            var writer = new File();
            var slot = "s0";
            // Creates the slot folder first, because opening a file inside a missing folder would
            // fail.
            new Directory().MakeDirRecursive("user://" + slot);
            var openResult = writer.Open(GetSavegamePath(slot, LatestVersion, false), File.ModeFlags.Write);
            // On failure, only an error is logged and the method returns without writing, so
            // callers are not told whether the save succeeded.
            if (openResult != Error.Ok)
            {
                GD.PushError($"Could not open save file for writing: {openResult}");
                return;
            }
            // The file holds raw zipped bytes rather than text, which is why _LoadRaw reads it
            // back byte by byte and unzips it.
            writer.StoreBuffer(CardStuff.Utils.ZipUtils.Zip(output));
            writer.Close();

            // Debug builds also write the JSON as plain text next to the zipped file.
            if (OS.IsDebugBuild())
            {
                var writer_uncompressed = new File();
                writer_uncompressed.Open(GetSavegamePath(slot, LatestVersion, true), File.ModeFlags.Write);
                writer_uncompressed.StoreString(output);
                writer_uncompressed.Close();
            }
        }

        /// Attempt to load the most recent version of the save file, falling back to previous versions,
        /// and finally leaving a default Meta.
        public static MetaSaveStateV10 LoadOrDefault()
        {
            // Loaders are ordered from newest to oldest. Each older loader wraps its result in
            // every converter up to V10, so a V6 file passes through V6ToV7, V7ToV8, V8ToV9 and
            // V9ToV10. The last entry needs no file and builds a fresh default state with a new
            // GUID.
            var loaderFunctions = new List<Func<MetaSaveStateV10>>
            {
                () => _Load<MetaSaveStateV10>("10"),
                () => V9ToV10( _Load<MetaSaveStateV9>("9")),
                () => V9ToV10( V8ToV9(  _Load<MetaSaveStateV8>("8"))),
                () => V9ToV10( V8ToV9( V7ToV8(_Load<MetaSaveStateV7>("7")))),
                () => V9ToV10( V8ToV9( V7ToV8(V6ToV7(_Load<MetaSaveStateV6>("6"))))),
                () => V9ToV10( V8ToV9( V7ToV8(V6ToV7(V5ToV6(_Load<MetaSaveStateV5>("5")))))),
                () => new MetaSaveStateV10(
                      new Dictionary<string, string[]>(),
                      new Dictionary<string, string[]>(),
                      new string[]{},
                      "knight",
            "paltryTower",
            new Dictionary<string, string>(),
            new string[]{},
            new Dictionary<string, int>(),
            new Dictionary<string, int>(),
            new Dictionary<string, int>(),
                      global::System.Guid.NewGuid().ToString(),
                      "",
                      new Dictionary<string, int>(),
                      new HashSet<global::System.Guid>(),
                      new Dictionary<string, string[]>())
            };
            // The first loader that returns without throwing wins. For example, with no v10 or v9
            // file but a readable v8 file, the first two loaders throw, the loop continues, and
            // the third returns the converted state. Only an exception from the final default
            // entry is rethrown.
            for (int i = 0; i < loaderFunctions.Count; i++)
            {
                try
                {
                    return loaderFunctions[i]();
                }
                catch (Exception e)
                {
                    if (i == loaderFunctions.Count - 1)
                    {
                        throw e;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            // Every iteration either returns or throws, so this line only gives the method an
            // ending throw.
            throw new Exception("Should never happen");
        }

        /// <summary>
        /// Apart from the new highscore and streak dictionaries, the returned state shares its
        /// collections with the old object rather than copying them.
        /// </summary>
        private static MetaSaveStateV6 V5ToV6(MetaSaveStateV5 vMinus1)
        {
            var highscores = new Dictionary<string, int>();
            var streaks = new Dictionary<string, int>();
            return new MetaSaveStateV6(vMinus1.UnlockedTargets, vMinus1.BeatTargets, vMinus1.UnlockedHeroes, vMinus1.SelectedHero, vMinus1.SelectedTargetID, vMinus1.MiscTriggers, highscores, streaks);
        }

        private static MetaSaveStateV7 V6ToV7(MetaSaveStateV6 vMinus1)
        {
            var cardLevels = new Dictionary<string, int>();
            return new MetaSaveStateV7(vMinus1.UnlockedTargets, vMinus1.BeatTargets, vMinus1.UnlockedHeroes, vMinus1.SelectedHero, vMinus1.SelectedTargetID, vMinus1.MiscTriggers, vMinus1.Highscores, vMinus1.Streaks, cardLevels);
        }

        private static MetaSaveStateV8 V7ToV8(MetaSaveStateV7 vMinus1)
        {
            var selectedStartingDecks = new Dictionary<string, string>();
            return new MetaSaveStateV8(vMinus1.UnlockedTargets, vMinus1.BeatTargets, vMinus1.UnlockedHeroes, vMinus1.SelectedHero, vMinus1.SelectedTargetID, selectedStartingDecks, vMinus1.MiscTriggers, vMinus1.Highscores, vMinus1.Streaks, vMinus1.CardLevels);
        }

        /// <summary>
        /// Each call generates a new GUID, so FauxUserID is not stable across repeated loads of a
        /// version 8 or older file.
        /// </summary>
        private static MetaSaveStateV9 V8ToV9(MetaSaveStateV8 vMinus1)
        {
            var guidString = global::System.Guid.NewGuid().ToString();
            var miscDictionary = new Dictionary<string, int>();
            var completedLevels = new HashSet<global::System.Guid>();
            return new MetaSaveStateV9(vMinus1.UnlockedTargets, vMinus1.BeatTargets, vMinus1.UnlockedHeroes, vMinus1.SelectedHero, vMinus1.SelectedTargetID, vMinus1.SelectedStartingDecks, vMinus1.MiscTriggers, vMinus1.Highscores, vMinus1.Streaks, vMinus1.CardLevels, guidString, miscDictionary, completedLevels);
        }

        /// <summary>
        /// Every V9 field is passed by reference. An empty string and a new empty dictionary are
        /// supplied for the two arguments with no V9 counterpart.
        /// </summary>
        private static MetaSaveStateV10 V9ToV10(MetaSaveStateV9 vMinus1)
        {
            return new MetaSaveStateV10(vMinus1.UnlockedTargets,
                          vMinus1.BeatTargets,
                          vMinus1.UnlockedHeroes,
                          vMinus1.SelectedHero,
                          vMinus1.SelectedTargetID,
                          vMinus1.SelectedStartingDecks,
                          vMinus1.MiscTriggers,
                          vMinus1.Highscores,
                          vMinus1.Streaks,
                          vMinus1.CardLevels,
                          vMinus1.FauxUserID,
                          "",
                          vMinus1.MiscDictionary,
                          vMinus1.CompletedLevels,
                          new Dictionary<string, string[]>());
        }

        // Forces compressed
        private static bool _ForceLoadingDecompressed()
        {
            return false;
        }

        /// Loads a particular version of the save file. Throws exception if the file doesn't exist.
        public static string _LoadRaw(string version)
        {
            var reader = new File();
            var slot = "s0";
            var success = reader.Open(GetSavegamePath(slot, version, _ForceLoadingDecompressed()), File.ModeFlags.Read);
            if (success != Error.Ok)
            {
                // A bare exception is enough here, because LoadOrDefault treats any failure as
                // "try the next older version".
                throw new Exception();
            }
            // The buffer is sized to the file length and filled one byte at a time until the read
            // position reaches that length.
            byte[] bytes = new byte[reader.GetLen()];
            int i = 0;
            while (reader.GetPosition() < reader.GetLen())
                bytes[i++] = reader.Get8();
            reader.Close();

            string output;
            if (_ForceLoadingDecompressed())
            {
                output = global::System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
            else
            {
                output = CardStuff.Utils.ZipUtils.Unzip(bytes);
            }
            return output;
        }

        private static S _Load<S>(string version)
        {
            var raw = _LoadRaw(version);
            var output = Unmarshal<S>(raw);
            // Json.NET returns null for a JSON null document. Turning that into an exception makes
            // LoadOrDefault fall through to older versions instead of returning null.
            if (output == null)
            {
                throw new Exception();
            }
            return output;
        }

        private static JsonSerializerSettings BuildJsonSettings()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            return settings;
        }
    }
}
