/*
 * Lazily yields num potion card IDs drawn from the regular potion list by a generator seeded with
 * seed. Each ID keeps the drawn card's BaseID and takes the given quality modifier. Each
 * enumeration creates a fresh MyRandom from the seed, and a num of 0 or less yields nothing.
 */
using System.Collections.Generic;
using Base.Card;

namespace CardStuff.Utils
{
    static class PotionUtils
    {
        public static IEnumerable<CardDataID> GetRandomPotions(int seed, int num, int qualityModifier)
        {
            var random = new MyRandom(seed);
            var l = CardStuff.Card.CardRepository.RegularPotions;
            for(int i = 0; i < num; i++)
            {
                yield return new CardDataID(l.GetRandom(random).BaseID, qualityModifier);
            }
        }
    }
}
