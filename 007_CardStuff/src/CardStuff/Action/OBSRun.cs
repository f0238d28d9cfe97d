/*
 * Starts an external batch script without blocking, throws when Godot reports a negative result,
 * then yields DelayAction(300) before the next action runs.
 */
using System.Collections.Generic;
using Action;
using Godot;

namespace CardStuff.Action
{
  public class OBSRun: SimpleAction
  {
    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
      if (OS.Execute("C:\\Users\\devuser\\Projects\\games\\cardStuff\\obs_run.bat",
        new string[]{}, false) < 0)
      {
        throw new System.Exception("Could not run OBS");
      }
      yield return new DelayAction(300);
    }
  }
}
