/*
 * Read-only bundle describing one room choice: monster and hero card caps, loot IDs, room config,
 * primary door ID and a forced-backtrack flag, all set once by the constructor.
 */
using Base.Card;

namespace Base.Board
{
    public class RoomChoiceData
    {
        public readonly int MaxNumMonsterCards;
        public readonly int MaxNumHeroCards;
        public readonly BaseRoomConfig BaseRoomConfig;
        public readonly CardDataID[] Loot;
        public readonly CardDataID PrimaryDoorID;
        public readonly bool ForcedBacktrack;

        public RoomChoiceData(int maxNumMonsterCards, int maxNumHeroCards,
            CardDataID[] loot, BaseRoomConfig baseRoomConfig, CardDataID primaryDoorID, bool forcedBacktrack)
        {
            MaxNumMonsterCards = maxNumMonsterCards;
            MaxNumHeroCards = maxNumHeroCards;
            // Stores the caller's array itself, so later changes to it show here.
            Loot = loot;
            BaseRoomConfig = baseRoomConfig;
            PrimaryDoorID = primaryDoorID;
            ForcedBacktrack = forcedBacktrack;
        }
    }
}
