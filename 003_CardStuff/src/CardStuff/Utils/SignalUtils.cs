/*
 * Turns arbitrary values into a Godot array of signal bind arguments. Godot objects and primitive
 * values pass through unchanged, and every other value, strings included, is wrapped in W.
 */
using System.Linq;
using Godot;

namespace CardStuff.Utils
{
    public static class SignalUtils
    {
        public static Godot.Collections.Array BindParams(params object[] p)
        {
            return new Godot.Collections.Array(p.Select(pp =>
            {
                if (pp is Godot.Object)
                {
                    return pp;
                }
                else if (pp.GetType().IsPrimitive)
                {
                    return pp;
                }
                return new W(pp);
            }));
        }
    }
}
