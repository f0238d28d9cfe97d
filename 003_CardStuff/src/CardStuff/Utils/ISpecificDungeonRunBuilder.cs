/*
 * Configures a dungeon run variant: monster deck, room sizes and monster caps, room and floor
 * counts, loot builder and level, boss phases per floor, and post mezzanines drawn with the run's
 * random source.
 */
using Base.Board;
using Base.Card;

namespace CardStuff.Utils
{
    public interface ISpecificDungeonRunBuilder
    {
        CardDataID[] BuildMonsterDeck(DungeonRunState drs);
        RoomSize GetRoomSize(DungeonRunState drs, int room);
	    (bool, bool) RoomChangeLootIsTrinket(DungeonRunState drs, int roomFrom);
	    IRoomLootBuilder RoomLootBuilder { get; }
	    int NumRooms(DungeonRunState drs);
        int NumFloors();
        int MaxMonsters(DungeonRunState drs, int room);
        global::System.Collections.Generic.IEnumerable<MezzanineData> GetPostMezzanines(MyRandom runRandom, DungeonRunState drs);
        int LootLevel(int floor);
        int NumBossPhasesOnFloor(int floor);
    }
}
