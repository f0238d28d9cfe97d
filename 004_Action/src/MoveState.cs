/*
 * Immutable snapshot of a position, Y and Z rotation and scale, with value equality and
 * interpolation toward another state.
 */
using System;
using Godot;

public class MoveState : IEquatable<MoveState> {
    public MoveState(Vector2 position, float rotationY = 0, float rotationZ = 0, float scale = 1) {
        Position = position;
        Scale = scale;
        RotationY = rotationY;
        RotationZ = rotationZ;
    }

    /// <summary>
    /// Position and scale blend linearly, and RotationY takes the shortest way round via LerpAngle.
    /// RotationZ is lerped plainly after both angles are shifted together by whole turns, which
    /// keeps their difference and so the direction of turn.
    /// </summary>
    public MoveState Interpolate(MoveState target, float fraction) {
        var inter = Position.LinearInterpolate(target.Position, fraction);
        var scale = EasingFunction.Linear(Scale, target.Scale, fraction);
        var rotY = Mathf.LerpAngle(RotationY, target.RotationY, fraction);

        var fromRotZ = RotationZ;
        var toRotZ = target.RotationZ;
        // The angles shift until neither is below 0, then back until neither exceeds 2π. Example:
        // -π/2 and π/2 become 3π/2 and 5π/2, then return to -π/2 and π/2.
        while (fromRotZ < 0 || toRotZ < 0) {
            fromRotZ += 2 * Mathf.Pi;
            toRotZ += 2 * Mathf.Pi;
        }

        while (fromRotZ > 2 * Mathf.Pi || toRotZ > 2 * Mathf.Pi) {
            fromRotZ -= 2 * Mathf.Pi;
            toRotZ -= 2 * Mathf.Pi;
        }

        var rotZ = Mathf.Lerp(fromRotZ, toRotZ, fraction);

        return new MoveState(inter,
            rotY,
            rotZ,
            scale);
    }

    public Vector2 Position { get; }
    public float RotationY { get; }
    public float RotationZ { get; }
    public float Scale { get; }

    public override bool Equals(object obj) {
        return Equals(obj as MoveState);
    }

    /// <summary>
    /// Uses exact float comparison, so states that differ only by rounding are unequal. GetHashCode
    /// combines the same four fields, so equal states hash equally.
    /// </summary>
    public bool Equals(MoveState other) {
        return other != null
               && Position == other.Position
               && RotationY == other.RotationY
               && RotationZ == other.RotationZ
               && Scale == other.Scale;
    }

    public override int GetHashCode() {
        return HashCode.Combine(Position, RotationY, RotationZ, Scale);
    }

    /// <summary>
    /// Two nulls are equal, and a null left side is unequal to any non-null state. A null right
    /// side is handled by Equals.
    /// </summary>
    public static bool operator ==(MoveState a, MoveState b) {
        if (a is null && b is null) {
            return true;
        }

        if (a is null) {
            return false;
        }

        return a.Equals(b);
    }

    public static bool operator !=(MoveState a, MoveState b) {
        return !(a == b);
    }
}
