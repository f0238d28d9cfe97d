/*
 * Reasons a card moved; values follow declaration order from Walk = 0.
 */
namespace Action
{
  public enum MoveReason {
    Walk, Pushed, Swap, Teleport, Reposition
  }
}
