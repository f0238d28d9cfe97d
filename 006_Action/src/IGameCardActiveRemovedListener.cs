/*
 * Game-entity callback for removed card-active state, receiving only the entity.
 */
using Godot;
using Base;

public partial interface IGameCardActiveRemovedListener {
	void OnCardActiveRemoved(GameEntity entity);
}
