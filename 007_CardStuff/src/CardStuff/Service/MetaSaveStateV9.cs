/*
 * Holds the version 9 meta save, which adds three fields at the end of version 8: FauxUserID,
 * MiscDictionary and CompletedLevels. The readonly fields keep the constructor arguments by
 * reference. MetaSaveSystem fills it from a "9" file or through V8ToV9, and V9ToV10 hands every
 * field on to the version 10 state.
 */
using System.Collections.Generic;

namespace CardStuff.Service
{
    public class MetaSaveStateV9
    {
        public readonly IDictionary<string, string[]> UnlockedTargets;
        public readonly IDictionary<string, string[]> BeatTargets;
        public readonly string[] UnlockedHeroes;
        public readonly string SelectedHero;
        public readonly string SelectedTargetID;
        public readonly IDictionary<string, string> SelectedStartingDecks;
        public readonly string[] MiscTriggers;
        public readonly IDictionary<string, int> Highscores;
        public readonly IDictionary<string, int> Streaks;
        public readonly IDictionary<string, int> CardLevels;
        /// <summary>
        /// V8ToV9 sets this to a freshly generated GUID string on every conversion. A save upgraded
        /// from version 8 or older therefore gets a new random ID each time it is loaded, until a
        /// version 9 or 10 file is written and holds that ID.
        /// </summary>
        public readonly string FauxUserID;
        public readonly IDictionary<string, int> MiscDictionary;
        /// <summary>
        /// A set of GUIDs, so adding a level twice keeps one entry. V8ToV9 starts it as an empty
        /// HashSet, and likewise starts MiscDictionary as an empty dictionary.
        /// </summary>
        public readonly ISet<System.Guid> CompletedLevels;

        public MetaSaveStateV9(IDictionary<string, string[]> unlockedTargets,
                               IDictionary<string, string[]> beatTargets,
                               string[] unlockedHeroes,
                               string selectedHero,
                               string selectedTargetID,
                               IDictionary<string, string> selectedStartingDecks,
                               string[] miscTriggers,
                               IDictionary<string, int> highscores,
                               IDictionary<string, int> streaks,
                               IDictionary<string, int> cardLevels,
                               string fauxUserID,
                               IDictionary<string, int> miscDictionary,
                               ISet<System.Guid> completedLevels)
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
            this.FauxUserID = fauxUserID;
            this.MiscDictionary = miscDictionary;
            this.CompletedLevels = completedLevels;
        }
    }
}
