/*
 * Simulates one left mouse click at the current pointer position. It feeds synthetic press and
 * release events into Godot's input pipeline as a two-step action sequence.
 */
using System.Collections.Generic;
using Action;
using Godot;

namespace CardStuff.Action
{
    public class ClickMouseAction : SimpleAction
    {
        private readonly Viewport viewport;
        
        public ClickMouseAction(Viewport viewport)
        {
            this.viewport = viewport;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // Button index 1 with mask 1 is the left button. Press and release both read the
            // viewport's pointer position at the moment they are sent.
            var down = new InputEventMouseButton {ButtonIndex = 1, Pressed = true, ButtonMask = 1};
            down.Position = viewport.GetMousePosition();
            down.GlobalPosition = viewport.GetMousePosition();
            Input.ParseInputEvent(down);
            // Yielding a DelayAction here means the press and the release are never parsed in the
            // same step.
            yield return new DelayAction(1);
            var up = new InputEventMouseButton {ButtonIndex = 1, Pressed = false, ButtonMask = 1};
            up.Position = viewport.GetMousePosition();
            up.GlobalPosition = viewport.GetMousePosition();
            Input.ParseInputEvent(up);
            yield return new DelayAction(1);
        }
    }
}
