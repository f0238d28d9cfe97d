/*
 * Builds a room name by drawing an adjective, then a room word, from one generator seeded with the
 * given number.
 */
using MagicMau.ProceduralNameGenerator;

namespace Base.Utils.NameGen
{
    public static class RandomRoomNameGenerator
    {
        public static string Generate(int seed)
        {
            var rng = new MyRandom(seed);
            var adj = TrainingData.Adjectives.GetRandom(rng);
            var location = TrainingData.Rooms.GetRandom(rng);
            return adj + " " + location;
        }
    }
}
