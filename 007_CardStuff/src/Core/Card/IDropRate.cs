/*
 * Per-floor, per-target drop rate plus the floor where drops begin.
 */
namespace Core.Card
{
  public interface IDropRate
  {
    float AbsoluteDropRate(int floor, string targetID);

    int StartsAppearingOnFloor();
  }
}
