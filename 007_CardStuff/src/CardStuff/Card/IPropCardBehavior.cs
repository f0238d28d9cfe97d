/*
 * Hooks for prop cards around destruction; the after-destroy hook gets a nullable last board
 * location and the DestroyCardReason.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Core.Card;

namespace CardStuff.Card
{
  public interface IPropCardBehavior : ICardBehavior
  {
    IEnumerable<IActionData> OnBeforeDestroy(IGameOrSimContext gameOrSimContext);
    
    IEnumerable<IActionData> OnAfterDestroy(BoardLocation? lastBoardLocation, DestroyCardReason reason,
      IGameOrSimContext context);
  }
}
