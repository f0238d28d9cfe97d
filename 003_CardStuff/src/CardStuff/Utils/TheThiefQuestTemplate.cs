/*
 * The thief quest lasts one floor. An unavoidable thief NPC appears in the trailing room on the
 * start floor. There is no after-main room. While the quest card is in the deck and a matching
 * quest is open, a guardian is added to the monster deck. Behavior's description names the
 * guardian's floor, taken from the details' start floor.
 */
using Action;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Service;
using System.Collections.Generic;
using System.Linq;

namespace CardStuff.Utils
{
  public class TheThiefQuestTemplate : RegularQuestTemplate
  {
    public static int FloorSpanStatic => 1;
    public static string QuestIDStatic => "theThief";

    protected override int FloorSpan => FloorSpanStatic;
    /// <summary>
    /// With FloorSpan 1 and 10 floors, valid start floors run from 4 to 9.
    /// </summary>
    protected override int MinStartFloor => 4;
    public override string QuestID => QuestIDStatic;

    protected override MezzanineData BuildTrailingRoom(DungeonRunState drs)
    {
      return new MezzanineDataNPCOnlyUnavoidable(new CardDataID("thief"));
    }

    /// <summary>
    /// Returning null means GetAfterMainRoom yields no room even on the end floor.
    /// </summary>
    protected override MezzanineData BuildAfterMainRoom(DungeonRunState drs) => null;

    public override CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs)
    {
      // The guardian goes into the deck only while the theThief card is in the deck and an Open
      // Details exists. Completing or failing the quest stops it from being added.
      if (drs.Deck.Contains(new CardDataID(QuestIDStatic)))
      {
        // A new array is built, so the caller's array stays as it was.
        if (drs.Quests.Any(q => q is Details && q.State == QuestState.Open)) monsters = monsters.Append(new CardDataID("guardian")).ToArray();
      }
      return monsters;
    }

    public class Details : BaseQuestDetails
    {
      public Details(QuestState state, int startFloor) : base(state, startFloor) { }
      public override string QuestID => QuestIDStatic;
      public override IQuestDetails Complete() => new Details(QuestState.Completed, StartFloor);
      public override IQuestDetails Fail() => new Details(QuestState.Failed, StartFloor);
    }

    public class Behavior : BasicQuestCardBehavior
    {
      public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => $"Add [b]Stolen Locket[/b] to Deck, fight a [b]Guardian[/b] on [b]Floor {{targetFloor}}[/b]";
      public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
      {
        // With StartFloor 4 the placeholder gets 4 + 1 + 1 = 6, one floor after the thief appears.
        yield return GetQuestTargetPlaceholder(card, lang, FloorSpanStatic);
      }
      public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
      {
        // Yields the locket first and then the guardian, matching the order in the description.
        yield return new CardDataID("stolenLocket");
        yield return new CardDataID("guardian");
      }
      public override string QuestIcon => "questIconTheGuardian";
      public override bool IsCorrespondingQuestDetails(IQuestDetails qd) => qd is TheThiefQuestTemplate.Details;
    }
  }
}
