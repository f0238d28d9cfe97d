/*
 * Holds the version-9 meta save layout: the version-8 fields plus FauxUserID, MiscDictionary and
 * CompletedLevels, a set of level Guids. V8ToV9 fills the new fields with a freshly generated Guid
 * string and two empty collections. V9ToV10 carries all thirteen fields into the version-10 state,
 * adding an empty username after FauxUserID and a new flavour-text map at the end.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CardStuff.Service
{
    public class MetaSaveStateV9 {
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
        /// A save upgraded from version 8 receives a newly generated Guid string here.
        /// LoadOrDefault does not write the result back, so loading the same old file twice yields
        /// different values.
        /// </summary>
        public readonly string FauxUserID;

        public readonly IDictionary<string, int> MiscDictionary;

        public readonly ISet<Guid> CompletedLevels;

        public MetaSaveStateV9(IDictionary<string, string[]> unlockedTargets, IDictionary<string, string[]> beatTargets,
            string[] unlockedHeroes, string selectedHero, string selectedTargetID, IDictionary<string, string> selectedStartingDecks,
            string[] miscTriggers, IDictionary<string, int> highscores, IDictionary<string, int> streaks,
            IDictionary<string, int> cardLevels, string fauxUserID, IDictionary<string, int> miscDictionary, ISet<Guid> completedLevels) {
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
            FauxUserID = fauxUserID;
            MiscDictionary = miscDictionary;
            CompletedLevels = completedLevels;
        }
    }
}
