/*
 * Floor-based quest templates. A quest starts on a chosen floor and ends FloorSpan floors later.
 * The trailing room is built only on the start floor, and the after-main-room encounter only on
 * the end floor. Start floors are checked against the subclass's limits.
 */
using Base.Card;
using Base.Utils;
using CardStuff.Card;
using CardStuff.Service;
using System;
using System.Linq;

namespace CardStuff.Utils
{
  public abstract class RegularQuestTemplate : IQuestTemplate
  {
    // necessary
    protected abstract int FloorSpan { get; }
    public abstract string QuestID { get; }
    protected abstract MezzanineData BuildTrailingRoom(DungeonRunState drs);
    protected abstract MezzanineData BuildAfterMainRoom(DungeonRunState drs);


    // very common case over-writes
    protected virtual int MaxStartFloor => 99;
    protected virtual int MaxFloorEndFromTop => 0;
    protected virtual int MinStartFloor => 0;

    /// <summary>
    /// Regular quests never add a room before the main room.
    /// </summary>
    public MezzanineData GetPreMainRoom(DungeonRunState drs,
                                        int questStartFloor,
                                        int forFloor,
                                        MetaSaveStateV10 m)
                                            => null;
    public MezzanineData GetTrailingRoom(DungeonRunState drs, int questStartFloor)
    {
      // Compares against the run's non-looping floor, so the room appears only on the quest's
      // start floor.
      if (questStartFloor == drs.NonLoopingFloor) return BuildTrailingRoom(drs);
      else return null;
    }
    public MezzanineData GetAfterMainRoom(DungeonRunState drs, int questStartFloor)
    {
      // With a start floor of 3 and FloorSpan 2, the after-main room is built only when
      // NonLoopingFloor is 5.
      if (questStartFloor + FloorSpan == drs.NonLoopingFloor) return BuildAfterMainRoom(drs);
      else return null;
    }

    /// <summary>
    /// With 10 floors, FloorSpan 2 and the default limits, maxStart = min(99, 10 - 0 - 2) = 8, so
    /// valid starts are 0 to 8. A negative MinStartFloor is treated as 0.
    /// </summary>
    internal bool IsValidStartFloor(int startFloor, int numFloors)
    {
      var maxStart = Math.Min(MaxStartFloor, numFloors - MaxFloorEndFromTop - FloorSpan);
      return startFloor <= maxStart && startFloor >= Math.Max(MinStartFloor, 0);
    }
    public virtual CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs) => monsters;
  }
}
