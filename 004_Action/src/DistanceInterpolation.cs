/*
 * Turns elapsed ticks into an eased 0..1 move fraction, with the duration taken from a callback
 * given the start and end positions.
 */
using System;
using Base.Utils;
using Godot;

public class DistanceInterpolation : IInterpolation {
    public DistanceInterpolation(Func<Vector2, Vector2, int> distance2MaxTTM,
        Func<float, float, float, float> easing) {
        Easing = easing;
        Distance2MaxTTM = distance2MaxTTM;
    }

    protected Func<float, float, float, float> Easing { get; }
    protected Func<Vector2, Vector2, int> Distance2MaxTTM { get; }

    public float CalculateFraction(int currentTick, int startTick, MoveState start, MoveState end) {
        var ticksPassed = currentTick - startTick;

        // Moves of one unit or less keep a duration of 0, which yields fraction 1, so they finish
        // at once.
        var maxTTM = 0;
        if (start.Position.DistanceTo(end.Position) > 1f) {
            maxTTM = Distance2MaxTTM(start.Position, end.Position);
        }

        var fraction = 1f;
        if (maxTTM > 0) {
            fraction = ticksPassed / (float) maxTTM;
        }

        // Example: duration 20 with 5 ticks passed gives 0.25 before easing. Negative ticks return
        // 0 and overshoots return 1, both without easing.
        if (fraction < 0) {
            return 0;
        }

        if (fraction > 1) {
            return 1;
        }

        fraction = MyMathf.Clamp01(fraction);
        return Easing(0, 1, fraction);
    }
}
