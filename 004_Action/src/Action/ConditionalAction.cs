/*
 * Chooses between two actions at run time: Act calls the condition with the execution context on
 * each call and finishes with the chosen branch, wrapped in ActionResultFinished.
 */
using System;

namespace Action;

public class ConditionalAction : IActionData {
	public readonly IActionData IfBranch;
	public readonly IActionData ElseBranch;
	public readonly Func<ActionExecutionContext, bool> Condition;

	public ConditionalAction(Func<ActionExecutionContext, bool> condition,
		IActionData ifBranch,
		IActionData elseBranch) {
		IfBranch = ifBranch;
		ElseBranch = elseBranch;
		Condition = condition;
	}

	/// <summary>
	/// With no else branch given, a false condition finishes with NoopAction.Instance.
	/// </summary>
	public ConditionalAction(Func<ActionExecutionContext, bool> condition, IActionData ifBranch) : this(condition,
		ifBranch,
		NoopAction.Instance) {}

	public IActionResult Act(ActionExecutionContext context, object payload) {
		if (Condition(context)) {
			return new ActionResultFinished(IfBranch);
		}

		return new ActionResultFinished(ElseBranch);
	}
}
