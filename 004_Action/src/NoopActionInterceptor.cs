/*
 * Interceptor that leaves actions unchanged: data passes through as given and the other hooks do
 * nothing, while the private constructor limits it to the shared Instance.
 */
using System.Collections.Generic;
using Action;

public class NoopActionInterceptor : IActionInterceptor {
	public static readonly NoopActionInterceptor Instance = new NoopActionInterceptor();

	private NoopActionInterceptor() {}

	public IActionData OnBeforeCreateAction(IActionData data, ActionExecutionContext context) {
		return data;
	}

	public void OnStartAction(IActionData a, ActionExecutionContext context) {}

	public void OnCreateEntity(IGameOrSimEntity entity) {}

	/// <summary>
	/// The empty iterator gives callers an empty sequence rather than null.
	/// </summary>
	public IEnumerable<IActionData> OnEndAction(IActionData a, ActionExecutionContext context) {
		// Noop.
		yield break;
	}
}
