/*
 * Computes an eased 0..1 fraction for a move lasting a fixed MaxTTM ticks, whatever the positions.
 */
using System;
using Base.Utils;

public class FixedInterpolation : IInterpolation {
    public FixedInterpolation(int maxTTM, Func<float, float, float, float> easing) {
        MaxTTM = maxTTM;
        Easing = easing;
    }

    protected int MaxTTM { get; }
    protected Func<float, float, float, float> Easing { get; }

    public float CalculateFraction(int currentTick, int startTick, MoveState start, MoveState end) {
        var ticksPassed = currentTick - startTick;

        // A MaxTTM of 0 or less completes at once. Example: MaxTTM 10 after 4 ticks gives 0.4
        // before easing, and out-of-range fractions return 0 or 1 unchanged by Easing.
        var fraction = 1f;
        if (MaxTTM > 0) {
            fraction = (float) ticksPassed / MaxTTM;
        }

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
