/*
 * Picks seeded random loot for a hero: equipment and trinket cards from the class's cards in the
 * card repository, plus a chest type. Both card methods filter the same way. They keep class cards
 * with a positive drop rate for the floor and target, whose required tags the deck all provides,
 * and that are not hard-banned. Soft-banned cards only fill in when too few others remain.
 * Equipment is then drawn by drop-rate weight without replacement, and trinkets as a uniform
 * subset, so the same seed and inputs give the same result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using CardStuff.Base.Card;
using CardStuff.Card;
using Core.Utils;
using static MoreLinq.Extensions.RandomSubsetExtension;
namespace CardStuff.Utils
{
    public static class LootDropUtils
    {
        /// <summary>
        /// Lazy iterator: nothing runs until enumeration, and each enumeration restarts from the
        /// seed and yields the same sequence. It yields at most num cards, and fewer when
        /// candidates run out or when no variant of a drawn card exists.
        /// </summary>
        public static IEnumerable<CardDataID> GetRandomEquipmentCards(int num, int floor, string heroClass,
            CardDataID[] deck, string targetID, int seed,
            int upgradeLevel,
            CardDataID[] hardBannedCards, CardDataID[] softBannedCards)
        {
            MyRandom random = new MyRandom(seed);
            var classGearCards =
                CardRepository.GearCards.Where(t => Core.Card.CardUtils.IsClassGear(heroClass, t.Value.baseID));
            // This is the union of the tags the deck provides. A gear card passes the tag check
            // only if each of its required tags is in this set, so a card with no required tags
            // always passes.
            var deckProvidesTags = deck.SelectMany(c => Core.Card.CardUtils.GetProvidedTags(c)).ToHashSet();
            var deckCondChecked =
                classGearCards.Select(t =>
                        {
                            var dropRate = Core.Card.CardUtils.GetDropRate(t.Value.baseID);
                            return (t.Value.baseID, dropRate.AbsoluteDropRate(floor, targetID));
                        }).Where(t => t.Item2 > 0f)
                    .Where(t => Core.Card.CardUtils.GetRequiredTags(t.Item1).All(tag => deckProvidesTags.Contains(tag)))
                    .Where(t => !hardBannedCards.Contains(t.Item1))
                    .ToList();
            var candidates = deckCondChecked.Where(t => !softBannedCards.Contains(t.Item1))
                .ToList();
            if (candidates.Count < num)
            {
                //If we don't have enough "non-soft-banned" cards, pull soft-banned ones in
                int numToTakeFromSoftBanned = num - candidates.Count;
                List<(CardDataID, float)> softBannedBag =
                    deckCondChecked.Where(t => softBannedCards.Contains(t.Item1)).ToList();
                // The seeded shuffle makes the choice of filler repeatable. E.g. num 3 with 1
                // regular candidate adds the first 2 shuffled soft-banned cards.
                softBannedBag.ShuffleInPlace(random);
                candidates = candidates.Concat(softBannedBag.Take(numToTakeFromSoftBanned)).ToList();
            }

            var finalNumCards = Math.Min(num, candidates.Count);
            for (var r = 0; r < finalNumCards; r++)
            {
                // Weighted pick: weights are subtracted in list order until the roll is no longer
                // positive. E.g. weights 2, 3, 5 and a roll of 4 give 4-2=2, then 2-3=-1, so i
                // ends at 2 and index 1 is chosen. The sum is recomputed each round because the
                // chosen card is removed.
                var weightSum = candidates.Sum(t => t.Item2);
                var rng = random.Range(0f, weightSum);
                int i = 0;
                do
                {
                    rng -= candidates[i].Item2;
                    i++;
                } while (rng > 0);

                // The clamp keeps the index at or below the last candidate.
                var cIndex = Math.Min(i - 1, candidates.Count - 1);
                var cId = candidates[cIndex].Item1;
                if (upgradeLevel > 0)
                {
                    // Tries the highest quality first and steps down to the unmodified ID (j = 0),
                    // yielding the first ID the repository has. If none exists, this draw yields
                    // nothing but still uses up the candidate.
                    for (var j = upgradeLevel; j >= 0; j--)
                    {
                        var upgradedCardID = new CardDataID(cId.BaseID, cId.QualityModifier + j);
                        if (CardRepository.DoesCardExists(upgradedCardID))
                        {
                            yield return upgradedCardID;
                            break;
                        }
                    }
                }
                else
                {
                    yield return cId;
                }

                candidates.RemoveAt(cIndex);
            }
        }

        public static IEnumerable<CardDataID> GetRandomTrinketCards(int num, int floor, string heroClass,
            CardDataID[] deck, string targetID, int seed,
            CardDataID[] hardBannedCards, CardDataID[] softBannedCards)
        {
            MyRandom random = new MyRandom(seed);
            var classTrinkCards =
                CardRepository.TrinketCards.Where(t => Core.Card.CardUtils.IsClassGear(heroClass, t.Value.baseID));
            var deckProvidesTags = deck.SelectMany(c => Core.Card.CardUtils.GetProvidedTags(c)).ToHashSet();
            var deckCondChecked = classTrinkCards.Select(t =>
                {
                    var dropRate = Core.Card.CardUtils.GetDropRate(t.Value.baseID);
                    return (t.Value.baseID, dropRate.AbsoluteDropRate(floor, targetID));
                }).Where(t => t.Item2 > 0f)
                .Where(t => Core.Card.CardUtils.GetRequiredTags(t.Item1).All(tag => deckProvidesTags.Contains(tag)))
                .Where(t => !hardBannedCards.Contains(t.Item1))
                .Where(t =>
                {
                    // A trinket already in the deck stays only if its behavior is a
                    // BasicTrinketCardBehavior whose CanGetMultiple returns true.
                    if (deck.Contains(t.Item1))
                    {//Can't duplicate (non-multi) trinkets
                        var cBehaviour = CardRepository.GenerateCardBehaviorFromData(t.Item1);
                        return (cBehaviour is BasicTrinketCardBehavior b) && b.CanGetMultiple();
                        
                    }
                    return true;
                })
                .Select(t => t.Item1)
                .ToList();
            var candidates = deckCondChecked.Where(t => !softBannedCards.Contains(t))
                .ToList();
            if (candidates.Count < num)
            {
                //If we don't have enough "non-softbanned cards, pull soft-banned ones in
                int numToTakeFromSoftBanned = num - candidates.Count;
                var softBannedBag = deckCondChecked.Where(t => softBannedCards.Contains(t)).ToList();
                softBannedBag.ShuffleInPlace(random);
                candidates = candidates.Concat(softBannedBag.Take(numToTakeFromSoftBanned)).ToList();
            }
            // With no more candidates than requested, all of them return in list order. Otherwise
            // MoreLinq picks num of them uniformly, and drop rates only matter through the
            // positive-rate filter.
            if (candidates.Count <= num)
            {
                return candidates;
            }

            return candidates.RandomSubset(num, random._InnerRandom);
        }

        public static CardDataID GetRandomChest(int seed, int numMonstersLeft)
        {
            MyRandom random = new MyRandom(seed);
            var chestPool = new List<CardDataID>()
            {
                new CardDataID("rustyChest"),
                new CardDataID("strangeChest"),
                new CardDataID("achingChest")
            };
            // The fourth chest joins the pool only when at least two monsters remain.
            if (numMonstersLeft >= 2)
            {
                chestPool.Add(new CardDataID("bloodyChest"));
            }

            return chestPool.GetRandom(random);
        }
    }
}
