/*
 * Describes a quest: the extra rooms placed before, after and trailing the main room, and how it
 * alters the run's monster deck.
 */
using Base.Card;
using CardStuff.Card;
using CardStuff.Service;

namespace CardStuff.Utils
{
  public interface IQuestTemplate
  {
    string QuestID { get; }

    MezzanineData GetPreMainRoom(DungeonRunState drs, int questStartFloor, int forFloor, MetaSaveStateV10 m);
    MezzanineData GetTrailingRoom(DungeonRunState drs, int questStartFloor);
    MezzanineData GetAfterMainRoom(DungeonRunState drs, int questStartFloor);

    CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs);
  }
}
