/*
 * The pilgrim quest spans two floors. A pilgrim NPC appears unavoidably in the trailing room on
 * the start floor, and a statue NPC after the main room two floors later. Details records state
 * and start floor. Behavior's description names the statue's floor, computed from those details.
 */
using Base.Card;
using Base.Utils;
using CardStuff.Service;
using System.Collections;
using System.Collections.Generic;

namespace CardStuff.Utils
{
  public class ThePilgrimQuestTemplate : RegularQuestTemplate
  {
    public static int FloorSpanStatic => 2;
    public static string QuestIDStatic => "thePilgrim";

    protected override int FloorSpan => FloorSpanStatic;
    public override string QuestID => QuestIDStatic;

    protected override MezzanineData BuildTrailingRoom(DungeonRunState drs)
    {
      // Built only when NonLoopingFloor equals the quest's start floor, through GetTrailingRoom.
      return new MezzanineDataNPCOnlyUnavoidable(new CardDataID("pilgrim"));
    }
    protected override MezzanineData BuildAfterMainRoom(DungeonRunState drs)
    {
      return new MezzanineDataNPCOnly(new CardDataID("statue"));
    }

    public class Details : BaseQuestDetails
    {
      public Details(QuestState state, int startFloor) : base(state, startFloor) { }
      public override string QuestID => QuestIDStatic;
      /// <summary>
      /// Each transition returns a new Details with the same start floor, which the target-floor
      /// placeholder depends on.
      /// </summary>
      public override IQuestDetails Complete() => new Details(QuestState.Completed, StartFloor);
      public override IQuestDetails Fail() => new Details(QuestState.Failed, StartFloor);
    }

    public class Behavior : BasicQuestCardBehavior
    {
      /// <summary>
      /// In an interpolated string the doubled braces produce a literal {targetFloor}, which is
      /// later filled from GenerateDynamicDescriptionPlaceholders.
      /// </summary>
      public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => $"Bring the [b]Ceremonial Staff[/b] to the [b]Statue[/b] on [b]Floor {{targetFloor}}[/b]\n[b]Reward: 100 Emeralds[/b]";
      public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
      {
        // With StartFloor 3 the statue room comes on NonLoopingFloor 5, and the placeholder gets 3
        // + 2 + 1 = 6.
        yield return GetQuestTargetPlaceholder(card, lang, FloorSpanStatic);
      }
      public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
      {
        yield return new CardDataID("ceremonialStaff");
      }
      public override string QuestIcon => "questIconThePilgrim";
      public override bool IsCorrespondingQuestDetails(IQuestDetails qd) => qd is ThePilgrimQuestTemplate.Details;
    }
  }
}
