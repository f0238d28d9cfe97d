/*
 * Launches a third batch script without blocking and throws on a negative result; unlike the other
 * two scripts, it yields no delay afterwards.
 */
using System.Collections.Generic;
using Action;
using Godot;

namespace CardStuff.Action
{
  public class OBSStopRecording: SimpleAction
  {
    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
      if (OS.Execute("C:\\Users\\devuser\\Projects\\games\\cardStuff\\obs_stop.bat",
        new string[]{}, false) < 0)
      {
        throw new System.Exception("Could not stop OBS recording");
      }
      yield break;
    }
  }
}
