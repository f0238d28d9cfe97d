/*
 * Extends the version-5 layout with Highscores and Streaks, two maps from string keys to int
 * values. V5ToV6 builds this shape with both maps empty, and V6ToV7 carries all eight fields
 * forward into version 7.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CardStuff.Service
{
    public class MetaSaveStateV6 {
        public readonly IDictionary<string, string[]> UnlockedTargets;

        public readonly IDictionary<string, string[]> BeatTargets;

        public readonly string[] UnlockedHeroes;

        public readonly string SelectedHero;

        public readonly string SelectedTargetID;

        public readonly string[] MiscTriggers;

        /// <summary>
        /// A save upgraded from version 5 starts with this map empty, so it holds only scores
        /// recorded after the upgrade.
        /// </summary>
        public readonly IDictionary<string, int> Highscores;

        public readonly IDictionary<string, int> Streaks;

        public MetaSaveStateV6(IDictionary<string, string[]> unlockedTargets, IDictionary<string, string[]> beatTargets, string[] unlockedHeroes, string selectedHero, string selectedTargetID, string[] miscTriggers, IDictionary<string, int> highscores, IDictionary<string, int> streaks) {
            UnlockedTargets = unlockedTargets;
            BeatTargets = beatTargets;
            UnlockedHeroes = unlockedHeroes;
            SelectedHero = selectedHero;
            SelectedTargetID = selectedTargetID;
            MiscTriggers = miscTriggers;
            Highscores = highscores;
            Streaks = streaks;
        }
    }
}
