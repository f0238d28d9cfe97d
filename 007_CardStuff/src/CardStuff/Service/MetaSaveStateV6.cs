/*
 * Holds the version 6 meta save, which is the version 5 field list with two integer dictionaries
 * added at the end. Fields are readonly references to the collections passed in. MetaSaveSystem
 * builds this either from a "6" file or from an upgraded V5 state, and V6ToV7 then carries every
 * field forward.
 */
using System.Collections.Generic;

namespace CardStuff.Service
{
    public class MetaSaveStateV6
    {
        public readonly IDictionary<string, string[]> UnlockedTargets;
        public readonly IDictionary<string, string[]> BeatTargets;
        public readonly string[] UnlockedHeroes;
        public readonly string SelectedHero;
        public readonly string SelectedTargetID;
        public readonly string[] MiscTriggers;
        /// <summary>
        /// Added in this version; V5ToV6 fills this and Streaks with new empty dictionaries, so an
        /// upgraded save starts with no entries, and SaveStateUtils.UnionWithHighest can merge two
        /// such maps.
        /// </summary>
        public readonly IDictionary<string, int> Highscores;
        public readonly IDictionary<string, int> Streaks;

        public MetaSaveStateV6(IDictionary<string, string[]> unlockedTargets,
                               IDictionary<string, string[]> beatTargets,
                               string[] unlockedHeroes,
                               string selectedHero,
                               string selectedTargetID,
                               string[] miscTriggers,
                               IDictionary<string, int> highscores,
                               IDictionary<string, int> streaks)
        {
            this.UnlockedTargets = unlockedTargets;
            this.BeatTargets = beatTargets;
            this.UnlockedHeroes = unlockedHeroes;
            this.SelectedHero = selectedHero;
            this.SelectedTargetID = selectedTargetID;
            this.MiscTriggers = miscTriggers;
            this.Highscores = highscores;
            this.Streaks = streaks;
        }
    }
}
