/*
 * Adds CardLevels, a string-to-int map, to the version-6 fields. V6ToV7 supplies it empty when
 * upgrading, and V7ToV8 copies all nine fields into the version-8 shape.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CardStuff.Service
{
    public class MetaSaveStateV7 {
        public readonly IDictionary<string, string[]> UnlockedTargets;

        public readonly IDictionary<string, string[]> BeatTargets;

        public readonly string[] UnlockedHeroes;

        public readonly string SelectedHero;

        public readonly string SelectedTargetID;

        public readonly string[] MiscTriggers;

        public readonly IDictionary<string, int> Highscores;

        public readonly IDictionary<string, int> Streaks;

        public readonly IDictionary<string, int> CardLevels;

        /// <summary>
        /// The parameter order matches the field order and the positional calls in V6ToV7 and
        /// V7ToV8, so adding a parameter means updating those calls too.
        /// </summary>
        public MetaSaveStateV7(IDictionary<string, string[]> unlockedTargets, IDictionary<string, string[]> beatTargets,
            string[] unlockedHeroes, string selectedHero, string selectedTargetID, string[] miscTriggers, IDictionary<string, int> highscores, IDictionary<string, int> streaks, IDictionary<string, int> cardLevels) {
            UnlockedTargets = unlockedTargets;
            BeatTargets = beatTargets;
            UnlockedHeroes = unlockedHeroes;
            SelectedHero = selectedHero;
            SelectedTargetID = selectedTargetID;
            MiscTriggers = miscTriggers;
            Highscores = highscores;
            Streaks = streaks;
            CardLevels = cardLevels;
        }
    }
}
