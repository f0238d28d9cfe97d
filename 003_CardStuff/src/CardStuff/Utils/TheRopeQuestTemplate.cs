/*
 * The rope quest works on its own, not through RegularQuestTemplate. A climbing rope room can come
 * before the main room of floor 0 once a trigger named for the target, difficulty and hero class
 * is stored in the meta save. After floor 0's main room, a skipping room follows if the theRope
 * card is in the deck. The quest always starts at floor 0, and its Details carry no real start
 * floor.
 */
using Base.Card;
using Base.Utils;
using CardStuff.Service;
using System.Collections.Generic;
using System.Linq;

namespace CardStuff.Utils
{
  public class TheRopeQuestTemplate : IQuestTemplate
  {
    public static string QuestIDStatic => "theRope";
    public string QuestID => QuestIDStatic;

    public class Details : BaseQuestDetails
    {
      /// <summary>
      /// The start floor is always passed as 0, and Complete and Fail keep it so.
      /// </summary>
      public Details(QuestState state) : base(state, 0) { }
      public override string QuestID => QuestIDStatic;
      public override IQuestDetails Complete() => new Details(QuestState.Completed);
      public override IQuestDetails Fail() => new Details(QuestState.Failed);
    }

    public class Behavior : BasicQuestCardBehavior
    {
      public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => $"Used a rope to skip [b]Floor I[/b]";
      public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang) { yield break; }
      public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
      {
        yield return new CardDataID("climbingRope");
      }
      public override string QuestIcon => "questIconTheRope";
      public override bool IsCorrespondingQuestDetails(IQuestDetails qd) => qd is TheRopeQuestTemplate.Details;
    }

    /// <summary>
    /// This quest never has a trailing room.
    /// </summary>
    public MezzanineData GetTrailingRoom(DungeonRunState drs, int questStartFloor) => null;
    public MezzanineData GetPreMainRoom(DungeonRunState drs, int questStartFloor, int forFloor, MetaSaveStateV10 m)
    {
      // For example, target "x", difficulty 2 and hero class "y" give the trigger
      // "floorSkip_x2_y".
      var trigger = BuildTriggerName(drs.TargetID, drs.Difficulty, drs.HeroClass);
      var triggerUsed = m.MiscTriggers.Contains(trigger);
      // The rope room is offered only when building for floor 0 and the trigger is already
      // present; otherwise nothing is added.
      if (forFloor == 0 && triggerUsed) return new MezzanineDataClimbingRope();
      return null;
    }
    public MezzanineData GetAfterMainRoom(DungeonRunState drs, int questStartFloor) 
    {
      // The questStartFloor argument is ignored; only floor 0 and the rope card in the deck
      // matter.
      if (drs.NonLoopingFloor == 0 && drs.Deck.Contains(new CardDataID(QuestID))) return new MezzanineDataSkippingFirstFloor();
      return null;
    }
    /// <summary>
    /// The random source and floor count are ignored, and the start floor is always 0.
    /// </summary>
    public int FixateStartFloor(MyRandom r, int maxFloor) => 0;

    public static string BuildTriggerName(string targetID, int difficulty, string heroClass) => $"floorSkip_{targetID}{difficulty}_{heroClass}";

    public CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs) => monsters; // no change
  }
}
