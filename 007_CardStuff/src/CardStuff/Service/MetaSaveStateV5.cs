/*
 * Holds the version 5 meta save as a set of readonly fields that keep the dictionaries and arrays
 * passed to the constructor by reference, without copying them. MetaSaveSystem reads it from a "5"
 * file and upgrades it through V5ToV6 and each later step until it becomes the latest state.
 */
using System.Collections.Generic;

namespace CardStuff.Service
{
    public class MetaSaveStateV5
    {
        /// <summary>
        /// Each key maps to an array that SaveStateUtils.Contains, AddOrUpdate and Remove treat as
        /// a set of string IDs.
        /// </summary>
        public readonly IDictionary<string, string[]> UnlockedTargets;
        public readonly IDictionary<string, string[]> BeatTargets;
        public readonly string[] UnlockedHeroes;
        public readonly string SelectedHero;
        public readonly string SelectedTargetID;
        public readonly string[] MiscTriggers;

        public MetaSaveStateV5(IDictionary<string, string[]> unlockedTargets,
                               IDictionary<string, string[]> beatTargets,
                               string[] unlockedHeroes,
                               string selectedHero,
                               string selectedTargetID,
                               string[] miscTriggers)
        {
            this.UnlockedTargets = unlockedTargets;
            this.BeatTargets = beatTargets;
            this.UnlockedHeroes = unlockedHeroes;
            this.SelectedHero = selectedHero;
            this.SelectedTargetID = selectedTargetID;
            this.MiscTriggers = miscTriggers;
        }
    }
}
