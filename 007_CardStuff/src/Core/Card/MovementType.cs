/*
 * Movement patterns a card can report; None is last, with value 3.
 */
namespace Core.Card
{
  public enum MovementType
  {
    WalkOnlyStraightTowardsHero4Neighbor,
    WalkOnlyDiagonalTowardsHero8Neighbor,
    WalkStraightAndDiagonalTowardsHero4Neighbor,
    None
  }
}
