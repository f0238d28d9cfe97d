/*
 * Maps a hero class to the level IDs of its training stages; any class other than knight, rogue or
 * mage gives null.
 */
namespace CardStuff.Utils
{
    public static class TrainingCellarUtils
    {
        public static string BasicTrainingForHero(string heroClass)
        {
            switch (heroClass)
            {
                case "knight": return "tutorialKnightA";
                case "rogue": return "tutorialRogueA";
                case "mage": return "tutorialMageA";
            }
            return null;
        }
        public static string AdvancedTrainingForHero(string heroClass)
        {
            switch (heroClass)
            {
                case "knight": return "fortOfChange";
                case "rogue": return "tutorialRogueB";
                case "mage": return "tutorialMageB";
            }
            return null;
        }
        /// <summary>
        /// Returns the advanced training for the three known classes. For any other class both
        /// lookups return null, so the result is null.
        /// </summary>
        public static string LastTrainingForHero(string heroClass)
        {
            return AdvancedTrainingForHero(heroClass) ?? BasicTrainingForHero(heroClass);
        }
    }
}
