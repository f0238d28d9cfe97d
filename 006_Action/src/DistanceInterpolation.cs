/*
 * Turns the ticks elapsed since a move started into an eased fraction from 0 to 1, with the move's
 * duration computed from its start and end positions.
 */
using System;
using Godot;
using Base.Utils;

public class DistanceInterpolation : IInterpolation {
    public DistanceInterpolation(Func<Vector2, Vector2, int> distance2MaxTTM, Func<float, float, float, float> easing) {
        Easing = easing;
        Distance2MaxTTM = distance2MaxTTM;
    }

    protected Func<Vector2, Vector2, int> Distance2MaxTTM { get; }
    protected Func<float, float, float, float> Easing { get; }

    public float CalculateFraction(int currentTick, int startTick, MoveState start, MoveState end) {
        int delta = currentTick - startTick;
        int maxTTM = 0;
        // Moves of at most 1 unit leave maxTTM at 0, so perc stays 1 and the move completes at
        // once; otherwise, for example, 15 ticks into a 30-tick move give Easing(0, 1, 0.5).
        if (start.Position.DistanceTo(end.Position) > 1) {
            maxTTM = Distance2MaxTTM(start.Position, end.Position);
        }
        float perc = 1f;
        if (maxTTM > 0) {
            perc = (float)delta / maxTTM;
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
