/*
 * Three actions that launch external recording-control batch scripts. Each throws when a script
 * cannot be started, and then waits a fixed delay.
 */
using System;
using System.Collections.Generic;
using Action;
using Godot;

namespace CardStuff.Action
{
    public class OBSStartRecording : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // The script runs non-blocking, so only a launch failure (a negative return) is
            // detected, not the script's own outcome.
            if (OS.Execute("C:\\Users\\devuser\\Projects\\games\\cardStuff\\obs_start.bat", new string[] { }, false) < 0)
            {
                throw new Exception("Could not start OBS recording");
            }
            // Yields a DelayAction of 30 so that the following actions wait before running.
            yield return new DelayAction(30);
        }
    }
    
    public class OBSStopRecording : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (OS.Execute("C:\\Users\\devuser\\Projects\\games\\cardStuff\\obs_stop.bat", new string[] { }, false) < 0)
            {
                throw new Exception("Could not stop OBS recording");
            }
            // Stopping yields no delay; the action ends right after the launch.
            yield break;
        }
    }
    
    public class OBSRun : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (OS.Execute("C:\\Users\\devuser\\Projects\\games\\cardStuff\\obs_run.bat", new string[] { }, false) < 0)
            {
                throw new Exception("Could not run OBS");
            }
            // Running waits a delay of 300, much longer than starting a recording.
            yield return new DelayAction(300);
        }
    }
}
