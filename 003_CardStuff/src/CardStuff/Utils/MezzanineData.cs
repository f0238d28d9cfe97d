/*
 * Base for named mezzanine layouts: subclasses implement Build to lay out a run's board around an
 * exit card ID. AddCard places a card and turns it face-flipped.
 */
using Core;
using Core.Card;
using Core.Mezzanine;
using Core.Utils;
using CardStuff.Card;
using CardStuff.Service;
using Core.Managers;
using Base.Card;
using Base.Board;

namespace CardStuff.Utils
{
  public abstract class MezzanineData
  {
    public readonly string Name;

    public abstract void Build(DungeonRunState drs, GameContext context, CardDataID exitCID);

    protected MezzanineData(string name)
    {
      Name = name;
    }

    protected IGameOrSimEntity AddCard(GameContext context, CardDataID id, BoardLocation t)
    {
      // The card is created at the board location first, then isCardFlipped is set to true before
      // it is returned to the caller.
      var card = CardUtils.CreateCardOnBoard(context, id, t);
      card.isCardFlipped = true;
      return card;
    }
  }
}
