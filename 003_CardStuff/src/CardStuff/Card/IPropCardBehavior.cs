/*
 * Prop card hooks around destruction. The after hook gets the last board location, which may be
 * null, and the reason.
 */
using System.Collections.Generic;
using Action;
using Core.Card;

namespace CardStuff.Card
{
    public interface IPropCardBehavior : ICardBehavior
    {
        IEnumerable<IActionData> OnBeforeDestroy(IGameOrSimContext gameOrSimContext);
        IEnumerable<IActionData> OnAfterDestroy(global::Base.Board.BoardLocation? lastBoardLocation, DestroyCardReason reason, IGameOrSimContext context);
    }
}
