/*
 * Three tick-to-fraction strategies: a fixed-duration eased one, one that always returns 0 so
 * progress never advances, and one that always returns 1 so a move completes at once.
 */
using Base.Utils;
using System;

public class FixedInterpolation : IInterpolation {
    public FixedInterpolation(int maxTTM, Func<float, float, float, float> easing) {
        MaxTTM = maxTTM;
        Easing = easing;
    }

    protected int MaxTTM { get; }
    protected Func<float, float, float, float> Easing { get; }

    public float CalculateFraction(int currentTick, int startTick, MoveState start, MoveState end) {
        int delta = currentTick - startTick;
        float perc = 1f;
        // Example: 10 ticks into a MaxTTM of 40 give Easing(0, 1, 0.25); a MaxTTM of 0 or less
        // leaves perc at 1, and values outside 0..1 return 0 or 1 without calling Easing.
        if (MaxTTM > 0) {
            perc = (float) delta / MaxTTM;
        }
        if (perc < 0) {
            return 0;
        }
        if (perc > 1) {
            return 1;
        }
        perc = MyMathf.Clamp01(perc);
        return Easing(0, 1, perc);
    }
}

public class InfiniteInterpolation : IInterpolation {
    public float CalculateFraction(int currentTick, int startTick, MoveState start, MoveState end) {
        return 0;
    }
}

public class InstantInterpolation : IInterpolation {
    public float CalculateFraction(int currentTick, int startTick, MoveState start, MoveState end) {
        return 1;
    }
}
