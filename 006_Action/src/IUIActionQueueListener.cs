/*
 * Callback receiving a game entity and a queue of board locations.
 */
using Base.Board;
using Godot;

public interface IUIActionQueueListener {
	void OnUIActionQueue(GameEntity entity, BoardLocation[] queue);
}
