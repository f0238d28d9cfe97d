/// <summary>
/// Input-entity callback for destruction, receiving only the input entity.
/// </summary>
public interface IInputDestroyedListener {
	void OnDestroyed(InputEntity entity);
}
