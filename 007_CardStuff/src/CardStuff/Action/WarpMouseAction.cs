using System.Collections.Generic;
using Action;
using Godot;

namespace CardStuff.Action
{
  public class WarpMouseAction: SimpleAction
  {
    private readonly Viewport viewport;
    private readonly Vector2 position;

    public WarpMouseAction(Viewport viewport, Vector2 position)
    {
      this.viewport = viewport;
      this.position = position;
    }
    
    /// <summary>
    /// Moves the pointer at once, unlike MoveMouseAction.
    /// </summary>
    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
      viewport.WarpMouse(position);
      // we need to wait here, otherwise the ClickMouseAction might click in the old position
      yield return new DelayAction(1);
    }
  }
}
