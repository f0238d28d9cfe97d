/*
 * Quest contract that builds pre-main, after-main and trailing rooms from run state and the quest
 * start floor, and rewrites the monster deck.
 */
using Base.Card;

namespace CardStuff.Utils
{
    public interface IQuestTemplate
    {
        string QuestID { get; }
        MezzanineData GetPreMainRoom(DungeonRunState drs, int questStartFloor, int forFloor, CardStuff.Service.MetaSaveStateV10 m);
        MezzanineData GetTrailingRoom(DungeonRunState drs, int questStartFloor);
        MezzanineData GetAfterMainRoom(DungeonRunState drs, int questStartFloor);
	    CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs);
    }
}
