/// <summary>
/// Computes an interpolation fraction from current and start ticks and two move states.
/// </summary>
public interface IInterpolation {
	public float CalculateFraction ( int currentTick, int startTick, MoveState start, MoveState end );
}
