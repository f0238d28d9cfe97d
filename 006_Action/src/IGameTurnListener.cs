/*
 * Game-entity callback receiving the current integer turn.
 */
using Godot;

public partial interface IGameTurnListener {
	void OnTurn(GameEntity entity, int turn);
}
