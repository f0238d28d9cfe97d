/// <summary>
/// Move fraction that is always 1, so the move ends immediately.
/// </summary>
public class InstantInterpolation : IInterpolation {
    public float
        CalculateFraction(int currentTick, int startTick, MoveState start, MoveState end) {
        return 1f;
    }
}
