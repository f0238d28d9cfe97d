/*
 * The brother quest lasts one floor. A girl NPC appears in the trailing room on the start floor,
 * and a sister NPC in the room after the main room one floor later. While the quest card is in the
 * deck and a matching quest is open, a kidnapper is added to the monster deck. Details records the
 * quest's state and start floor, and Behavior supplies the card's text, icon and related card.
 */
using Action;
using Base.Card;
using Base.Utils;
using Core.Action;
using CardStuff.Action;
using CardStuff.Service;
using System.Collections.Generic;
using System.Linq;

namespace CardStuff.Utils
{
  public class TheBrotherQuestTemplate : RegularQuestTemplate
  {
    public static int FloorSpanStatic => 1;
    public static string QuestIDStatic => "theBrother";

    protected override int FloorSpan => FloorSpanStatic;
    /// <summary>
    /// With FloorSpan 1 and 10 floors, valid start floors run from 5 to 9.
    /// </summary>
    protected override int MinStartFloor => 5;
    public override string QuestID => QuestIDStatic;

    protected override MezzanineData BuildTrailingRoom(DungeonRunState drs)
    {
      // The girl room is the unavoidable NPC variant, while the sister room on the next floor uses
      // the plain NPC-only variant.
      return new MezzanineDataNPCOnlyUnavoidable(new CardDataID("girl"));
    }

    protected override MezzanineData BuildAfterMainRoom(DungeonRunState drs)
    {
      return new MezzanineDataNPCOnly(new CardDataID("sister"));
    }

    public override CardDataID[] ModifyMonsterDeck(CardDataID[] monsters, DungeonRunState drs)
    {
      // Both conditions must hold: the theBrother card is in the deck and some quest in the run is
      // a Details in the Open state. A completed or failed quest adds no kidnapper.
      if (drs.Deck.Contains(new CardDataID(QuestIDStatic)))
      {
        // Append with ToArray builds a new array, so the caller's array is not modified.
        if (drs.Quests.Any(q => q is Details && q.State == QuestState.Open)) monsters = monsters.Append(new CardDataID("kidnapper")).ToArray();
      }
      return monsters;
    }


    public class Details : BaseQuestDetails
    {
      public Details(QuestState state, int startFloor) : base(state, startFloor) { }
      public override string QuestID => QuestIDStatic;
      /// <summary>
      /// Completing or failing keeps the start floor, so floor-based lookups still work on the new
      /// record.
      /// </summary>
      public override IQuestDetails Complete() => new Details(QuestState.Completed, StartFloor);
      public override IQuestDetails Fail() => new Details(QuestState.Failed, StartFloor);
    }

    public class Behavior : BasicQuestCardBehavior
    {
      public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => $"Find the [b]Brother[/b] and escort him to the next Floor\n[b]Reward: 2 Unidentified Loot[/b]";
      /// <summary>
      /// The description has no placeholders, so no dynamic values are yielded.
      /// </summary>
      public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
      {
        yield break;
      }
      public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
      {
        yield return new CardDataID("kidnapper");
      }
      public override string QuestIcon => "questIconTheBrother";
      public override bool IsCorrespondingQuestDetails(IQuestDetails qd) => qd is TheBrotherQuestTemplate.Details;
    }
  }
}
