/*
 * Supplies the layout of a run: monster deck, room sizes and counts, floor count, loot levels,
 * boss phases and quest builder, mostly keyed by run state, room or floor.
 */
using System.Collections.Generic;
using Base.Board;
using Base.Card;

namespace CardStuff.Utils
{
  public interface ISpecificDungeonRunBuilder
  {
    CardDataID[] BuildMonsterDeck(DungeonRunState drs);

    RoomSize GetRoomSize(DungeonRunState drs, int room);

    (bool inRoom, bool atDoor) RoomChangeLootIsTrinket(DungeonRunState drs, int roomFrom);

    IRoomLootBuilder RoomLootBuilder { get; }

    int NumRooms(DungeonRunState drs);

    int NumFloors();

    int MaxMonsters(DungeonRunState drs, int room);

    /// <summary>
    /// Randomness comes in as an argument here.
    /// </summary>
    IEnumerable<MezzanineData> GetPostMezzanines(MyRandom runRandom, DungeonRunState drs);

    int LootLevel(int floor);

    int NumBossPhasesOnFloor(int floor);

    QuestBuilder BuildQuestBuilder();
  }
}
