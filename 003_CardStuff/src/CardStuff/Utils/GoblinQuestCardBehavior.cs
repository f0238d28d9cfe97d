/*
 * Base behaviour for goblin quest cards that adds abstract hooks for a check's success or failure
 * and for forcing a quest state, plus a fixed set of board locations for rewards.
 */
using Base.Utils;
using System.Collections.Generic;

namespace CardStuff.Utils
{
  public abstract class GoblinQuestCardBehavior : BasicQuestCardBehavior
  {
    public abstract IEnumerable<global::Action.IActionData> OnSuccessfulCheck(IGameOrSimEntity goblin, IGameOrSimEntity quest, IGameOrSimEntity hero, IGameOrSimContext context);
    public abstract IEnumerable<global::Action.IActionData> OnFailedCheck(IGameOrSimEntity goblin, IGameOrSimEntity hero, IGameOrSimContext context);

    public abstract QuestState ForceQuestStateCompletion(IQuestDetails qd, IGameOrSimContext context);

    /// <summary>
    /// Yields three fixed cells in this order: (2,1), (2,3), (3,2).
    /// </summary>
    protected IEnumerable<global::Base.Board.BoardLocation> SafeRewardBoardLocations()
    {
      yield return global::Base.Board.BoardLocation.Create(2, 1);
      yield return global::Base.Board.BoardLocation.Create(2, 3);
      yield return global::Base.Board.BoardLocation.Create(3, 2);
    }
  }
}
