/*
 * Contract of the action system: Act receives the context and the payload of the action's previous
 * result. It returns follow-up sequential actions, parallel streams, a finished flag and a new
 * payload.
 */
using System.Collections.Generic;

namespace Action
{
    public interface IActionResult
    {
        IEnumerable<IActionData> GetSequentialActions { get; }
        bool IsFinished { get; }

        ActionExecutorStreamData[] GetParallelStreams { get; }

        object Payload { get; }
    }

    public interface IActionData
    {
        IActionResult Act(ActionExecutionContext context, object payload);
    }

    public interface IActionTimeData : IActionData
    {
        double Time { get; }
    }
}
