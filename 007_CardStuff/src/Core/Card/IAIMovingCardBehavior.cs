/*
 * Lets a card report its MovementType, which may be None.
 */
using Action;

namespace Core.Card
{
  public interface IAIMovingCardBehavior
  {
    MovementType MovementType { get; }
  }
}
