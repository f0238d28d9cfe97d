/*
 * Reasons passed to ICardBehavior.OnTryToRemoveFromBoard when removing a card from the board.
 */
namespace Core.Card
{
  public enum RemoveFromBoardReason
  {
    PushOff, Retreat, DeactivateAura, Replace, EndOfRound, CastScroll
  }
}
