// Stand-in for the vendored "EasingFunction" script (not in the repository, served by no registry): only the curves this game calls.
using System;

public static class EasingFunction
{
    public static float Linear(float start, float end, float value) => start + (end - start) * value;

    public static float EaseInQuad(float start, float end, float value) => (end - start) * value * value + start;

    public static float EaseOutQuad(float start, float end, float value) => -(end - start) * value * (value - 2) + start;

    public static float EaseInOutQuad(float start, float end, float value)
    {
        value /= .5f;
        end -= start;
        if (value < 1) return end * 0.5f * value * value + start;
        value--;
        return -end * 0.5f * (value * (value - 2) - 1) + start;
    }

    public static float EaseInOutQuadD(float start, float end, float value)
    {
        value /= .5f;
        end -= start;
        if (value < 1) return end * value;
        value--;
        return end * (1 - value);
    }

    public static float EaseInCubic(float start, float end, float value) => (end - start) * value * value * value + start;

    public static float EaseOutCubic(float start, float end, float value)
    {
        value--;
        return (end - start) * (value * value * value + 1) + start;
    }

    public static float EaseInOutCubic(float start, float end, float value)
    {
        value /= .5f;
        end -= start;
        if (value < 1) return end * 0.5f * value * value * value + start;
        value -= 2;
        return end * 0.5f * (value * value * value + 2) + start;
    }

    public static float EaseInQuint(float start, float end, float value) => (end - start) * value * value * value * value * value + start;

    public static float EaseInExpo(float start, float end, float value) => (end - start) * MathF.Pow(2, 10 * (value - 1)) + start;

    public static float EaseOutExpo(float start, float end, float value) => (end - start) * (-MathF.Pow(2, -10 * value) + 1) + start;

    public static float EaseInOutExpo(float start, float end, float value)
    {
        value /= .5f;
        end -= start;
        if (value < 1) return end * 0.5f * MathF.Pow(2, 10 * (value - 1)) + start;
        value--;
        return end * 0.5f * (-MathF.Pow(2, -10 * value) + 2) + start;
    }

    public static float EaseInCirc(float start, float end, float value) => -(end - start) * (MathF.Sqrt(1 - value * value) - 1) + start;

    public static float EaseOutCirc(float start, float end, float value)
    {
        value--;
        return (end - start) * MathF.Sqrt(1 - value * value) + start;
    }

    public static float EaseInOutBackD(float start, float end, float value)
    {
        const float s = 1.70158f * 1.525f;
        end -= start;
        value /= .5f;
        if (value < 1) return end * 0.5f * ((s + 1) * 3 * value * value - 2 * s * value);
        value -= 2;
        return end * 0.5f * ((s + 1) * 3 * value * value + 2 * s * value);
    }

    public static float EaseSlowMiddle(float start, float end, float value, float slowness)
    {
        var curve = 4 * (value - 0.5f) * (value - 0.5f) * (value - 0.5f) + 0.5f;
        return Linear(start, end, value + (curve - value) * slowness);
    }
}
