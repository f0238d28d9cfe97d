/*
 * Picks loot by seed. Equipment is a weighted draw without repeats from class gear that has a
 * positive drop rate on the floor, and soft-banned cards come in only to fill a shortfall.
 * Trinkets are a plain random subset of eligible class trinkets. Chests are a random pick from a
 * fixed list that grows when enough monsters remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using CardStuff.Card;
using Core.Card;
using static MoreLinq.Extensions.RandomSubsetExtension;

namespace CardStuff.Utils
{
  public static class LootDropUtils
  {
    /// <summary>
    /// Generates a random set of equipment using the drop rates defined in <see cref="CardUtils.GetDropRate(Base.Card.CardDataID)"/>.
    /// </summary>
    /// <param name="heroClass">The Hero's chosen class</param>
    /// <param name="num">The number of card IDs to generate</param>
    /// <param name="hardBannedCards">
    /// List of card IDs to not include under any circumstance
    /// </param>
    /// <param name="softBannedCards">
    /// List of card IDs that will be prioritized to not be suggested but may be
    /// included
    /// </param>
    /// <returns>
    /// A randomized set of equipment card IDs that meet the parameter constraits
    /// </returns>
    public static IEnumerable<CardDataID> GetRandomEquipmentCards(int num, int floor, string heroClass, CardDataID[] deck, int seed, int upgradeLevel, CardDataID[] hardBannedCards, CardDataID[] softBannedCards)
    {
      var random = new MyRandom(seed);
      var equipments = CardRepository.GearCards
        .Where(t => CardUtils.IsClassGear(heroClass, t.Value.Item1));

      // These are all the tags provided by the deck's cards; a candidate qualifies only if every
      // tag it requires is in this set.
      var deckProvidesTags = deck.SelectMany(c => c.GetProvidedTags()).ToHashSet();
      // Each candidate becomes a pair of card and drop weight for this floor. A weight of 0 or
      // less removes the card, as do hard bans.
      var candidateEquipments = equipments
        .Select(t => (t.Value.Item1, t.Value.Item1.GetDropRate().AbsoluteDropRate(floor)))
        .Where(t => t.Item2 > 0)
        .Where(t => t.Item1.GetRequiredTags().All(tag => deckProvidesTags.Contains(tag)))
        .Where(t => !hardBannedCards.Contains(t.Item1))
        .ToList();
      var filteredCandidates = candidateEquipments.Where(t => !softBannedCards.Contains(t.Item1)).ToList();
      // Soft-banned cards fill the gap in shuffled order. For example, with num 3, one unbanned
      // candidate and four soft-banned ones, two of the shuffled four are added.
      if (filteredCandidates.Count < num)
      {
        var banned = candidateEquipments.Where(t => softBannedCards.Contains(t.Item1)).ToList();
        banned.ShuffleInPlace(random);
        filteredCandidates = filteredCandidates.Concat(banned.Take(num - filteredCandidates.Count)).ToList();
      }

      // Fewer than num cards come back when too few candidates survive the filters.
      var finalNumCards = Math.Min(num, filteredCandidates.Count);
      for (int i = 0; i < finalNumCards; i++)
      {
        var sumOfWeights = filteredCandidates.Sum(t => t.Item2);
        var index = random.Range(0f, sumOfWeights);
        var itemIdIndex = 0;
        // Weighted pick by subtraction. With weights 2, 1, 3 (sum 6) and a roll of 2.5: 2.5−2=0.5
        // is still positive, then 0.5−1=−0.5 stops with itemIdIndex 2, so cIndex 1 picks the
        // second card. A roll of exactly 0 picks the first.
        do
        {
          index -= filteredCandidates[itemIdIndex].Item2;
          itemIdIndex++;
        } while (index > 0);
        var cIndex = Math.Min(itemIdIndex - 1, filteredCandidates.Count - 1);
        var item = filteredCandidates[cIndex].Item1;
        if (upgradeLevel > 0)
        {
          // Tries the highest quality offset first, counting down to +0. If no variant exists,
          // this slot yields nothing, but the candidate is still removed below.
          for (int u = upgradeLevel; u >= 0; u--)
          {
            var upgraded = new CardDataID(item.BaseID, item.QualityModifier + u);
            if (CardRepository.DoesCardExists(upgraded))
            {
              yield return upgraded;
              break;
            }
          }
        }
        else
        {
          yield return item;
        }
        // Removing the pick means no card is drawn twice and the weights are re-summed without it.
        filteredCandidates.RemoveAt(cIndex);
      }
    }

    public static IEnumerable<CardDataID> GetRandomTrinketCards(int num, string heroClass, CardDataID[] deck, int seed, CardDataID[] hardBannedCards, CardDataID[] softBannedCards)
    {
      var random = new MyRandom(seed);
      var deckProvidesTags = deck.SelectMany(c => c.GetProvidedTags()).ToHashSet();
      // Unlike equipment, soft-banned trinkets are always excluded here and weights are not used.
      var candidateTrinkets = CardRepository.TrinketCards.Keys
        .Where(t => CardUtils.IsClassGear(heroClass, t))
        .Where(t => !softBannedCards.Contains(t))
        .Where(t => !hardBannedCards.Contains(t))
        .Where(t => t.GetRequiredTags().All(tag => deckProvidesTags.Contains(tag)))
        .Where(t => {
          // A trinket already in the deck stays only if its behaviour is BasicTrinketCardBehavior
          // and CanGetMultiple returns true; any other behaviour rules it out.
          if (deck.Contains(t) && CardRepository.GenerateCardBehaviorFromData(t) is BasicTrinketCardBehavior b)
          {
            return b.CanGetMultiple();
          }
          return !deck.Contains(t);
        })
        .ToList();
      if (candidateTrinkets.Count <= num)
      {
        // With no more candidates than requested, every one is returned in repository order, with
        // no random pick.
        return candidateTrinkets;
      }
      // Uses MoreLinq's RandomSubset, driven by the inner random of the seeded MyRandom.
      return candidateTrinkets.RandomSubset(num, random._InnerRandom);
    }

    public static CardDataID GetRandomChest(int seed, int numMonstersLeft)
    {
      var random = new MyRandom(seed);
      var chestIds = new List<CardDataID>
      {
        new CardDataID("rustyChest"),
        new CardDataID("strangeChest"),
        new CardDataID("achingChest"),
      };
      // bloodyChest can be picked only with at least two monsters left, which raises the choices
      // from three to four.
      if (numMonstersLeft >= 2)
      {
        chestIds.Add(new CardDataID("bloodyChest"));
      }
      return chestIds.GetRandom(random);
    }
  }
}
