/*
 * Extension and static helpers that answer unlock questions from a MetaSaveStateV10 save. Hero and
 * target checks first accept hard-coded always-available cases. They then fall back to the save's
 * unlocked collections or to whether a target was beaten. The bestiary, arsenal and academy checks
 * each reduce to IsBeat on a fixed target. The difficulty check runs the target check first.
 */
using System.Linq;

namespace CardStuff.Service
{
    public static class MetaProgressionService
    {
        public static bool IsHeroUnlocked(this MetaSaveStateV10 m, string heroClass)
        {
            // The knight is available even when UnlockedHeroes is empty.
            if (heroClass == "knight") return true;

            return m.UnlockedHeroes.Contains(heroClass);
        }

        public static bool IsEmbarkTargetUnlocked(this MetaSaveStateV10 m, string heroClass, string targetID)
        {
            if ((heroClass == "knight" && targetID == "tutorialKnightA") ||
                (heroClass == "rogue" && targetID == "tutorialRogueA") ||
                (heroClass == "mage" && targetID == "tutorialMageA") ||
                targetID == "paltryTower"
            ) return true;

            // A beaten target counts as unlocked, per IsBeat with 0 as its third argument, even
            // when it is absent from UnlockedTargets.
            if (m.IsBeat(heroClass, targetID, 0)) return true;

            // ContainsKey guards the indexer, so a hero with no entry gives false instead of a
            // failed lookup.
            return m.UnlockedTargets.ContainsKey(heroClass) && m.UnlockedTargets[heroClass].Contains(targetID);
        }

        public static bool IsBestiaryUnlocked(MetaSaveStateV10 m, string heroClass)
        {
            string beatID = "paltryTower";
            return m.IsBeat(heroClass, beatID);
        }

        public static bool IsArsenalUnlocked(MetaSaveStateV10 m, string heroClass)
        {
            string beatID = "gatheringTower";
            return m.IsBeat(heroClass, beatID);
        }

        public static bool IsHeroAcademyUnlocked(MetaSaveStateV10 m)
        {
            string beatID = "gatheringTower";
            // Beating the gathering tower with any one of the three heroes is enough.
            return m.IsBeat("knight", beatID) || m.IsBeat("rogue", beatID) || m.IsBeat("mage", beatID);
        }

        public static bool IsEmbarkTargetDifficultyUnlocked(MetaSaveStateV10 m, string heroClass, string targetID, int difficulty)
        {
            // A locked target reports every difficulty as locked, whatever DifficultyUtils would
            // say.
            if (!IsEmbarkTargetUnlocked(m, heroClass, targetID))
                return false;

            return Utils.DifficultyUtils.IsUnlocked(m, heroClass, targetID, difficulty);
        }
    }
}
