/*
 * Contract for an executable action, plus the named queues actions target.
 */
namespace Action {
	public interface IActionData {
		IActionResult Act(ActionExecutionContext context, object payload);
	}

	public enum ActionQueueName {
		Game,
		TurnPhaseIndicator,
		HeroHurt,
		ExtraProjectiles,
		VideoControl
	}
}
