/*
 * Picks the loot card that goes into each room of a dungeon floor. Boss floors get no loot, and
 * the first non-looping floor uses a fixed layout chosen by room index. Later floors shuffle a
 * four-entry pool with a generator seeded from the floor seed and give each room the entry at its
 * own index, so rooms on one floor take different slots of the same permutation.
 * BuildAdditionalAltLoot works the same way with a ten-entry pool and a different derived seed.
 */
using System.Collections.Generic;
using Base.Card;
using CardStuff.Service;
using Core.Service;
using Core.Utils;
using Action;
using CardStuff.Base.Card;

namespace CardStuff.Utils
{
    public class DefaultRoomLootBuilder : IRoomLootBuilder
    {
        /// <summary>
        /// Yields at most one card. The room index must fall inside the pool on later floors: 0 to
        /// 3 here, since the shuffled array has four entries.
        /// </summary>
        public IEnumerable<CardDataID> BuildBaseLoot(DungeonRunState drs, int room, int numMonstersLeft)
        {
            if (DungeonRunBuilder.IsBossFloor(drs))
            {
                yield break;
            }
            // On floor 0, room 0 is empty, room 1 holds gold, and every other room index gets a
            // cell key.
            if (drs.NonLoopingFloor == 0)
            {
                if (room == 0)
                {
                    yield break;
                }
                else if (room == 1)
                {
                    // Top right room contains some gold
                    yield return new CardDataID("emerald10");
                }
                else
                {
                    yield return new CardDataID("cellKey");
                }
            }
            else
            {
                // Loot chests with some reasonable monster cards: different for every floor
                // From floor 1 on, only 1 chest with loot
                var loot = new[] {
                    new CardDataID("emerald20"),
                    new CardDataID("emerald20"),
                    new CardDataID("cellKey"),
                    LootDropUtils.GetRandomChest(GameOrSimContextExtensions.GetRandomSeedForIngameRoom(drs.FloorSeed, room, 0), numMonstersLeft)
                };
                // Derived-seed index 0 keeps this shuffle apart from the one in
                // BuildAdditionalAltLoot, which uses index 1. The chest seed above uses sub-index
                // 0, and the additional chests use 1 and 2.
                var r = new MyRandom(MyRandom.DeriveSeed(drs.FloorSeed, 0));
                loot.ShuffleInPlace(r);
                // Every room on the floor indexes the same shuffled array. For example, room 2
                // receives whatever landed in slot 2, so no two rooms share a slot.
                var myLoot = loot[room];
                yield return myLoot;    
            }
        }

        /// <summary>
        /// Floor 0 gives every room 10 emeralds. On later floors the room index must be between 0
        /// and 9.
        /// </summary>
        public CardDataID BuildAdditionalAltLoot(DungeonRunState drs, int room, int numMonstersLeft)
        {
            if (drs.NonLoopingFloor == 0)
            {
                return new CardDataID("emerald10");
            }
            var additionalLoot = new[] {
                new CardDataID("emerald10"),
                new CardDataID("emerald10"),
                new CardDataID("emerald20"),
                new CardDataID("emerald20"),
                new CardDataID("cellKey"),
                new CardDataID("cellKey"),
                LootDropUtils.GetRandomChest(GameOrSimContextExtensions.GetRandomSeedForIngameRoom(drs.FloorSeed, room, 1), numMonstersLeft),
                LootDropUtils.GetRandomChest(GameOrSimContextExtensions.GetRandomSeedForIngameRoom(drs.FloorSeed, room, 2), numMonstersLeft),
                new CardDataID("fountainOfHealth"),
                new CardDataID("fountainOfVitality"),
            };
            var r = new MyRandom(MyRandom.DeriveSeed(drs.FloorSeed, 1));
            additionalLoot.ShuffleInPlace(r);
            return additionalLoot[room];
        }
    }
}
