/*
 * Result of running an action: follow-up actions, parallel streams, finished flag and payload.
 */
using System.Collections.Generic;

namespace Action {
	public interface IActionResult {
		IEnumerable<IActionData> GetSequentialActions { get; }
		ActionExecutorStreamData[] GetParallelStreams { get; }
		bool IsFinished { get; }
		object Payload { get; }
	}
}
