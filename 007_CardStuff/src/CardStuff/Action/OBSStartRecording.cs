/*
 * Launches a second batch script without blocking, throws if the returned value is negative, and
 * then yields a shorter DelayAction(30) before continuing.
 */
using System.Collections.Generic;
using Action;
using Godot;

namespace CardStuff.Action
{
  public class OBSStartRecording: SimpleAction
  {
    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
      if (OS.Execute("C:\\Users\\devuser\\Projects\\games\\cardStuff\\obs_start.bat",
        new string[]{}, false) < 0)
      {
        throw new System.Exception("Could not start OBS recording");
      }
      
      yield return new DelayAction(30);
    }
  }
}
