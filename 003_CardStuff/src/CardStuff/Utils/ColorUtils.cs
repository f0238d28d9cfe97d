/*
 * Color extension methods that shift saturation or hue by converting to HSV, adjusting one channel
 * clamped to 0..1, and rebuilding the color with the other two channels unchanged.
 */
using Godot;

namespace CardStuff.Utils
{
    public static class ColorUtils
    {
        public static Color ModifySaturation(this Color color, float saturationChange)
        {
            color.ToHsv(out var hue, out var saturation, out var value);
            // Clamping keeps the result in range, e.g. saturation 0.9 with change +0.3 gives 1.0.
            saturation = Mathf.Clamp(saturation + saturationChange, 0f, 1f);
            return Color.FromHsv(hue, saturation, value);
        }

        public static Color ModifyHue(this Color color, float hueChange)
        {
            color.ToHsv(out var hue, out var saturation, out var value);
            // The hue is clamped like saturation, so 0.95 plus 0.1 gives 1.0.
            hue = Mathf.Clamp(hue + hueChange, 0f, 1f);
            return Color.FromHsv(hue, saturation, value);
        }
    }
}
