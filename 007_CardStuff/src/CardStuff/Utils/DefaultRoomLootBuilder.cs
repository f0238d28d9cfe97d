/*
 * Picks the loot cards a floor's rooms drop: a base drop and one extra alternative drop per room.
 * On later floors, both methods build a fixed list for the floor, shuffle it with a seed derived
 * from the floor seed, and take the entry at the room index. The first floor uses hand-set drops
 * instead.
 */
using Base.Card;
using System.Collections.Generic;

namespace CardStuff.Utils;

public class DefaultRoomLootBuilder : IRoomLootBuilder
{
    public IEnumerable<CardDataID> BuildBaseLoot(DungeonRunState drs, int room, int numMonstersLeft)
    {
        // Boss floors yield no base loot at all.
        if (DungeonRunBuilder.IsBossFloor(drs))
            yield break;
        
        if (drs.NonLoopingFloor == 0)
        {
            if (room == 0)
                yield break;
            else if (room == 1)
                yield return new CardDataID("emerald10");
            else
                yield return new CardDataID("cellKey");
        }
        else
        {
            // Every room on the floor rebuilds this list and shuffles it with the same derived
            // seed, so rooms 0 to 3 share its four entries between them, one each, and only the
            // chest's contents vary per room. The room index must be below 4 to fall inside the
            // array.
            var lootOrder = new[]
            {
                new CardDataID("emerald20"),
                new CardDataID("emerald20"),
                new CardDataID("cellKey"),
                LootDropUtils.GetRandomChest(drs.FloorSeed.GetRandomSeedForIngameRoom(room, 0), numMonstersLeft),
            };
            var lootRandom = new MyRandom(MyRandom.DeriveSeed(drs.FloorSeed, 0));
            lootOrder.ShuffleInPlace(lootRandom);
            var loot = lootOrder[room];
            yield return loot;
        }
    }
    public CardDataID BuildAdditionalAltLoot(DungeonRunState drs, int room, int numMonstersLeft)
    {
        if (drs.NonLoopingFloor == 0)
        {
            return new CardDataID("emerald10");
        }
        else
        {
            // The same scheme with ten slots and a different seed salt (1 instead of 0), so room
            // must be below 10. Each fountain goes to exactly one of rooms 0 to 9.
            var lootOrder = new[]
            {
                new CardDataID("emerald10"),
                new CardDataID("emerald10"),
                new CardDataID("emerald20"),
                new CardDataID("emerald20"),
                new CardDataID("cellKey"),
                new CardDataID("cellKey"),
                LootDropUtils.GetRandomChest(drs.FloorSeed.GetRandomSeedForIngameRoom(room, 1), numMonstersLeft),
                LootDropUtils.GetRandomChest(drs.FloorSeed.GetRandomSeedForIngameRoom(room, 2), numMonstersLeft),
                new CardDataID("fountainOfHealth"),
                new CardDataID("fountainOfVitality"),
            };
            var lootRandom = new MyRandom(MyRandom.DeriveSeed(drs.FloorSeed, 1));
            lootOrder.ShuffleInPlace(lootRandom);
            var loot = lootOrder[room];
            return loot;
        }
    }
}
