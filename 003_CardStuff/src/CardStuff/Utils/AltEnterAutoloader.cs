/*
 * Toggles fullscreen when Enter is released with Alt held. The new setting is saved to the options
 * before the window state is flipped.
 */
using Godot;

namespace CardStuff.Utils
{
    public class AltEnterAutoloader : Node
    {
        public override void _Input(InputEvent @event)
        {
            if (@event is InputEventKey key)
            {
                // Reacting to the release instead of the press gives one toggle per keystroke.
                if (!key.Pressed && key.Scancode == (uint)KeyList.Enter && key.Alt)
                {
                    OptionsService.Set(OptionsService.GetOrDefault().SetFullscreen(!OS.WindowFullscreen));
                    OS.WindowFullscreen = !OS.WindowFullscreen;
                }
            }
        }
    }
}
