// Stand-in for MagicMau.ProceduralNameGenerator, which no package registry serves: only the word lists this game reads.
namespace MagicMau.ProceduralNameGenerator
{
    public static class TrainingData
    {
        public static readonly string[] Adjectives =
        {
            "Ancient", "Forgotten", "Damp", "Silent", "Crumbling", "Hidden", "Gloomy", "Dusty", "Cursed", "Flooded"
        };

        public static readonly string[] Rooms =
        {
            "Cellar", "Crypt", "Hall", "Chamber", "Vault", "Armory", "Library", "Chapel", "Kitchen", "Dungeon"
        };
    }
}
