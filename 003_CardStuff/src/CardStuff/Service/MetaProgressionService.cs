/*
 * Answers unlock questions against a meta save: which heroes, embark targets, bestiary and arsenal
 * a hero class may use.
 */
using System.Linq;
using CardStuff.Utils;

namespace CardStuff.Service
{
    public static class MetaProgressionService
    {
        /// <summary>
        /// The knight is always available; any other class needs an entry in UnlockedHeroes.
        /// </summary>
        public static bool IsHeroUnlocked(MetaSaveStateV10 m, string heroClass) =>
            (heroClass == "knight") || m.UnlockedHeroes.Contains(heroClass);
        
        /// <summary>
        /// A target is open when it is the class's own tutorial, is paltryTower (for any class),
        /// was beaten at difficulty 0, or is listed under the class in UnlockedTargets; the
        /// ContainsKey check avoids a missing-key exception.
        /// </summary>
        public static bool IsEmbarkTargetUnlocked(MetaSaveStateV10 m, string heroClass, string targetID) =>
            (heroClass == "knight"    && targetID == "tutorialKnightA")
            || (heroClass == "rogue"  && targetID == "tutorialRogueA")
            || (heroClass == "mage"   && targetID == "tutorialMageA")
            || (targetID == "paltryTower")
            || (m.IsBeat(heroClass, targetID, 0))
            || (m.UnlockedTargets.ContainsKey(heroClass) && m.UnlockedTargets[heroClass].Contains(targetID));

        public static bool IsBestiaryUnlocked(MetaSaveStateV10 m, string heroClass) =>
            m.IsBeat(heroClass, "paltryTower", 0);
        public static bool IsArsenalUnlocked(MetaSaveStateV10 m, string heroClass) =>
            m.IsBeat(heroClass, "gatheringTower", 0);
        
        public static bool IsEmbarkTargetDifficultyUnlocked(
            MetaSaveStateV10 m, 
            string heroClass, 
            string targetID,
            int difficulty) =>
            IsEmbarkTargetUnlocked(m, heroClass, targetID) 
            && DifficultyUtils.IsUnlocked(m, heroClass, targetID, difficulty);
    }
}
