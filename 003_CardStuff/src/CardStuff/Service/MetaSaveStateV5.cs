/*
 * Holds meta progress in the version-5 save layout. MetaSaveSystem reads it from the "meta_v5"
 * file, and V5ToV6 passes every field on unchanged.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CardStuff.Service
{
    public class MetaSaveStateV5 {
        public readonly IDictionary<string, string[]> UnlockedTargets;

        public readonly IDictionary<string, string[]> BeatTargets;

        public readonly string[] UnlockedHeroes;

        public readonly string SelectedHero;

        public readonly string SelectedTargetID;

        public readonly string[] MiscTriggers;

        /// <summary>
        /// Stores each argument by reference, so the readonly fields fix only which dictionary or
        /// array is held, not its contents.
        /// </summary>
        public MetaSaveStateV5(IDictionary<string, string[]> unlockedTargets, IDictionary<string, string[]> beatTargets, string[] unlockedHeroes, string selectedHero, string selectedTargetID, string[] miscTriggers) {
            UnlockedTargets = unlockedTargets;
            BeatTargets = beatTargets;
            UnlockedHeroes = unlockedHeroes;
            SelectedHero = selectedHero;
            SelectedTargetID = selectedTargetID;
            MiscTriggers = miscTriggers;
        }
    }
}
