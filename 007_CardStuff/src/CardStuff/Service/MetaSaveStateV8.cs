/*
 * Holds the version 8 meta save, which adds SelectedStartingDecks to version 7. Unlike earlier
 * additions, the new field sits in the middle of the constructor, between selectedTargetID and
 * miscTriggers, so any positional call has to follow that order. MetaSaveSystem builds it from a
 * "8" file or through V7ToV8, and V8ToV9 passes every field on.
 */
using System.Collections.Generic;

namespace CardStuff.Service
{
    public class MetaSaveStateV8
    {
        public readonly IDictionary<string, string[]> UnlockedTargets;
        public readonly IDictionary<string, string[]> BeatTargets;
        public readonly string[] UnlockedHeroes;
        public readonly string SelectedHero;
        public readonly string SelectedTargetID;
        /// <summary>
        /// A string-to-string map that V7ToV8 starts as empty. Because it is inserted mid-list,
        /// V8ToV9 and V9ToV10 must pass it in sixth position, right after SelectedTargetID.
        /// </summary>
        public readonly IDictionary<string, string> SelectedStartingDecks;
        public readonly string[] MiscTriggers;
        public readonly IDictionary<string, int> Highscores;
        public readonly IDictionary<string, int> Streaks;
        public readonly IDictionary<string, int> CardLevels;

        public MetaSaveStateV8(IDictionary<string, string[]> unlockedTargets,
                               IDictionary<string, string[]> beatTargets,
                               string[] unlockedHeroes,
                               string selectedHero,
                               string selectedTargetID,
                               IDictionary<string, string> selectedStartingDecks,
                               string[] miscTriggers,
                               IDictionary<string, int> highscores,
                               IDictionary<string, int> streaks,
                               IDictionary<string, int> cardLevels)
        {
            this.UnlockedTargets = unlockedTargets;
            this.BeatTargets = beatTargets;
            this.UnlockedHeroes = unlockedHeroes;
            this.SelectedHero = selectedHero;
            this.SelectedTargetID = selectedTargetID;
            this.SelectedStartingDecks = selectedStartingDecks;
            this.MiscTriggers = miscTriggers;
            this.Highscores = highscores;
            this.Streaks = streaks;
            this.CardLevels = cardLevels;
        }
    }
}
