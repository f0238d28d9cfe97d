/*
 * Highlight style a card exposes through ICardBehavior.CardGlowType.
 */
namespace Core.Card
{
  public enum CardGlowType
  {
    Attack, MoveOver, Interact
  }
}
