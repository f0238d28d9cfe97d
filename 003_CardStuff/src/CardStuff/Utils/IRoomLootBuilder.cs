/*
 * Builds room loot from run state, room and monsters left: base cards plus one alternative.
 */
using System.Collections;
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
