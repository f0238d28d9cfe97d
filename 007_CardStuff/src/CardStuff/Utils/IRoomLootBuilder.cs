/*
 * Builds a room's loot from the run state, room index and monsters still left.
 */
using System.Collections.Generic;
using Base.Card;

namespace CardStuff.Utils
{
  public interface IRoomLootBuilder
  {
    IEnumerable<CardDataID> BuildBaseLoot(DungeonRunState drs, int room, int numMonstersLeft);

    CardDataID BuildAdditionalAltLoot(DungeonRunState drs, int room, int numMonstersLeft);
  }
}
