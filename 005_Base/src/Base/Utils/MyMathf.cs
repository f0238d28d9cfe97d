/*
 * Float math helpers that cast System.Math's double results to float or forward to Godot.Mathf,
 * plus linear mapping of values between ranges.
 */
namespace Base.Utils;

public class MyMathf
{
    public static float PI = (float)System.Math.PI;
    
    public static float Clamp01(float x) => Godot.Mathf.Clamp(x, 0, 1);
    public static float Cos(float x)     => (float)System.Math.Cos(x);
    public static float Sin(float x)     => (float)System.Math.Sin(x);
    /// <summary>
    /// Math.Round defaults to banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    internal static int RoundToInt(float v) => (int)System.Math.Round(v);
    public static float Lerp(float value1, float value2, float amount) => Godot.Mathf.Lerp(value1, value2, amount);
    public static float Pow(float a, float b) => (float)System.Math.Pow(a, b);
    internal static float Abs(float v) => System.Math.Abs(v);
    internal static float Asin(float v) => (float)System.Math.Asin(v);
    internal static float Sqrt(float v) => (float)System.Math.Sqrt(v);
    
    /// <summary>
    /// The target range comes before the source range, e.g. value 5 from 0..10 onto 100..200 gives
    /// 150.
    /// </summary>
    public static float MapRange(float value, float toA, float toB, float fromA, float fromB)
    {
        // Clamping keeps out-of-range inputs at the target's ends.
        var valFrom0To1 = Godot.Mathf.Clamp((value - fromA) / (fromB - fromA), 0, 1);
        return toA + (toB - toA) * valFrom0To1;
    }
    
    /// <summary>
    /// No clamp here, so a value outside 0..1 extrapolates past toA or toB.
    /// </summary>
    public static float MapRange(float value, float toA, float toB)
    {
        return toA + (toB - toA) * value;
    }
}
