/*
 * Simulates one left mouse click at the current cursor position by feeding a press event and then
 * a release event into Godot's input system, with a one-step DelayAction after each.
 */
using System.Collections.Generic;
using Action;
using Godot;

namespace CardStuff.Action
{
  public class ClickMouseAction: SimpleAction
  {
    private readonly Viewport viewport;

    public ClickMouseAction(Viewport viewport)
    {
      this.viewport = viewport;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
      var event1 = new InputEventMouseButton();
      event1.ButtonIndex = (int) ButtonList.Left;
      event1.ButtonMask = (int) ButtonList.Left;
      event1.Pressed = true;
      event1.Position = viewport.GetMousePosition();
      event1.GlobalPosition = viewport.GetMousePosition();
      Input.ParseInputEvent(event1);
      
      // The release is sent only after this delay, so the press and release are never parsed in
      // the same step.
      yield return new DelayAction(1);
      
      var event2 = new InputEventMouseButton();
      event2.ButtonIndex = (int) ButtonList.Left;
      event2.ButtonMask = (int) ButtonList.Left;
      event2.Pressed = false;
      event2.Position = viewport.GetMousePosition();
      event2.GlobalPosition = viewport.GetMousePosition();
      Input.ParseInputEvent(event2);
      
      yield return new DelayAction(1);
    }
  }
}
