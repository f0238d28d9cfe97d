/*
 * Holds the version 7 meta save, which is version 6 with a CardLevels dictionary appended. The
 * readonly fields keep the constructor arguments by reference. MetaSaveSystem fills it from a "7"
 * file or through V6ToV7, which copies each version 6 field across unchanged, and V7ToV8 then
 * upgrades it further.
 */
using System.Collections.Generic;

namespace CardStuff.Service
{
    public class MetaSaveStateV7
    {
        public readonly IDictionary<string, string[]> UnlockedTargets;
        public readonly IDictionary<string, string[]> BeatTargets;
        public readonly string[] UnlockedHeroes;
        public readonly string SelectedHero;
        public readonly string SelectedTargetID;
        public readonly string[] MiscTriggers;
        public readonly IDictionary<string, int> Highscores;
        public readonly IDictionary<string, int> Streaks;
        /// <summary>
        /// Added in this version; V6ToV7 always supplies an empty dictionary, so card entries only
        /// appear after the game writes them into a later state.
        /// </summary>
        public readonly IDictionary<string, int> CardLevels;

        public MetaSaveStateV7(IDictionary<string, string[]> unlockedTargets,
                               IDictionary<string, string[]> beatTargets,
                               string[] unlockedHeroes,
                               string selectedHero,
                               string selectedTargetID,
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
            this.MiscTriggers = miscTriggers;
            this.Highscores = highscores;
            this.Streaks = streaks;
            this.CardLevels = cardLevels;
        }
    }
}
