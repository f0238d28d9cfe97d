/*
 * Glides the cursor to a target over ttl seconds, one step per call, carrying progress and start
 * position between calls in the payload tuple.
 */
using Action;
using Godot;

namespace CardStuff.Action
{
  public class MoveMouseAction: IActionData
  {
    private readonly Viewport viewport;
    private readonly Vector2 target;
    private readonly float ttl;

    public MoveMouseAction(Viewport viewport, Vector2 target, float ttl)
    {
      this.viewport = viewport;
      this.target = target;
      this.ttl = ttl;
    }
    
    public IActionResult Act(ActionExecutionContext context, object payload)
    {
      float value;
      Vector2 initialPosition;

      if (payload == null)
      {
        initialPosition = viewport.GetMousePosition();
        value = 0f;
      }
      else
      {
        (value, initialPosition) = ((float,Vector2))payload;
      }

      // If the cursor already sits on the target, progress jumps to 1 so the next check warps and
      // finishes.
      if (initialPosition.DistanceTo(target) <= 0f)
      {
        value = 1f;
      }
      else
      {
        // With ttl 0.5, speed is 2 and each call adds about 0.033, so the move ends after about 30
        // calls; ttl 0 gives infinite speed and ends at once.
        float speed = 1f / ttl;

        value += (1f/60f)*speed;  // we assume 60 frames
      }

      if (value >= 1f)
      {
        viewport.WarpMouse(target);    
        return ActionResultFinished.Simple;
      }

      float nextValue = EasingFunction.EaseOutQuad(0, 1, value);

      Vector2 nextPosition = initialPosition.LinearInterpolate(target, nextValue);
      
      viewport.WarpMouse(nextPosition);

      return new ActionResultContinue((value, initialPosition));
    }
  }
}
