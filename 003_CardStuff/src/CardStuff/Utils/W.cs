/*
 * Wraps any non-Godot value in a Reference so it can be carried as a signal bind argument.
 */
using Godot;

namespace CardStuff.Utils
{
    public class W : Reference
    {
        public readonly object r;
        public W(object r)
        {
            this.r = r;
        }
    }
}
