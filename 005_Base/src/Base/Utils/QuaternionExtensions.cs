/*
 * Builds a Godot Quat from Euler angles in radians, reading yaw from y, pitch from x and roll from
 * z.
 */
using Godot;

namespace Base.Utils
{
    public static class QuaternionExtensions
    {
        public static Quat NewQuaternionFromEuler(Vector3 eulerYXZ) {
            var halfYaw = eulerYXZ.y * 0.5f;
            var halfPitch = eulerYXZ.x * 0.5f;
            var halfRoll = eulerYXZ.z * 0.5f;
            var cosYaw = Mathf.Cos(halfYaw);
            var sinYaw = Mathf.Sin(halfYaw);
            var cosPitch = Mathf.Cos(halfPitch);
            var sinPitch = Mathf.Sin(halfPitch);
            var cosRoll = Mathf.Cos(halfRoll);
            var sinRoll = Mathf.Sin(halfRoll);

            // Components are passed as x, y, z, w, and each is a sum of products of the half-angle
            // sines and cosines.
            var quaternion = new Quat(
                cosRoll * sinPitch * cosYaw + sinRoll * cosPitch * sinYaw,
                cosRoll * cosPitch * sinYaw - sinRoll * sinPitch * cosYaw,
                sinRoll * cosPitch * cosYaw - cosRoll * sinPitch * sinYaw,
                cosRoll * cosPitch * cosYaw + sinRoll * sinPitch * sinYaw);

            return quaternion;
        }
    }
}
