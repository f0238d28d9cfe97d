/*
 * Goblin quests put a goblinQuestGiver NPC in the trailing room and a goblinQuestChecker NPC in
 * the room after the main room.
 */
using Base.Card;
using Base.Utils;

namespace CardStuff.Utils
{
  public abstract class GoblinQuestTemplate : RegularQuestTemplate
  {
    protected abstract IQuestDetails CreateInitialQuestDetails(DungeonRunState drs);

    protected override MezzanineData BuildTrailingRoom(DungeonRunState drs)
    {
      return new MezzanineDataNPCOnlyUnavoidable(new CardDataID("goblinQuestGiver"), e =>
      {
        var ie = e as IQuestDetailsEntity;
        // The giver entity is given the subclass's initial quest details, built from the run state
        // passed to BuildTrailingRoom.
        ie.AddQuestDetails(CreateInitialQuestDetails(drs));
      });
    }
    protected override MezzanineData BuildAfterMainRoom(DungeonRunState drs)
    {
      return new MezzanineDataNPCOnlyUnavoidable(new CardDataID("goblinQuestChecker"), e => 
      {
        var ie = e as IQuestIDEntity;
        // The checker is tagged only with this template's QuestID, which is the link back to the
        // quest.
        ie.AddQuestID(QuestID);
      });
    }
  }
}
