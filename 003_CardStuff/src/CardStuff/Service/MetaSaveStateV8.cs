/*
 * Adds SelectedStartingDecks, a string-to-string map, to the version-7 fields. V7ToV8 creates it
 * empty when upgrading. V8ToV9 passes it and every other field on to version 9, alongside three
 * new fields of its own.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CardStuff.Service
{
    public class MetaSaveStateV8 {
        public readonly IDictionary<string, string[]> UnlockedTargets;

        public readonly IDictionary<string, string[]> BeatTargets;

        public readonly string[] UnlockedHeroes;

        public readonly string SelectedHero;

        public readonly string SelectedTargetID;

        /// <summary>
        /// Unlike the other added fields, this one sits in the middle of the constructor, right
        /// after selectedTargetID. Positional callers such as V7ToV8 and V8ToV9 therefore pass it
        /// sixth.
        /// </summary>
        public readonly IDictionary<string, string> SelectedStartingDecks;

        public readonly string[] MiscTriggers;

        public readonly IDictionary<string, int> Highscores;

        public readonly IDictionary<string, int> Streaks;

        public readonly IDictionary<string, int> CardLevels;

        public MetaSaveStateV8(IDictionary<string, string[]> unlockedTargets, IDictionary<string, string[]> beatTargets,
            string[] unlockedHeroes, string selectedHero, string selectedTargetID, IDictionary<string, string> selectedStartingDecks,
            string[] miscTriggers, IDictionary<string, int> highscores, IDictionary<string, int> streaks,
            IDictionary<string, int> cardLevels) {
            UnlockedTargets = unlockedTargets;
            BeatTargets = beatTargets;
            UnlockedHeroes = unlockedHeroes;
            SelectedHero = selectedHero;
            SelectedTargetID = selectedTargetID;
            SelectedStartingDecks = selectedStartingDecks;
            MiscTriggers = miscTriggers;
            Highscores = highscores;
            Streaks = streaks;
            CardLevels = cardLevels;
        }
    }
}
