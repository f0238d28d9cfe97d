/// <summary>
/// Move fraction that always stays 0, so the move never advances.
/// </summary>
public class InfiniteInterpolation : IInterpolation {
    public float
        CalculateFraction(int currentTick, int startTick, MoveState start, MoveState end) {
        return 0f;
    }
}
