/*
 * Game-entity callback for destruction; it receives only the entity.
 */
using Godot;

public partial interface IGameDestroyedListener {
	void OnDestroyed(GameEntity entity);
}
