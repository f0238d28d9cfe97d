/*
 * Why gear is asked to drop, passed to IEquipableGearCardBehavior.OnDropRequest.
 */
namespace Core.Card
{
  public enum RequestDropReason {
    Used, ForceDrop, EndOfRoom
  }
}
