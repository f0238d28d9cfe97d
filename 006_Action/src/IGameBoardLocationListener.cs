/*
 * Game-entity callback receiving a board location for the entity.
 */
using Godot;

public partial interface IGameBoardLocationListener {
	void OnBoardLocation(GameEntity entity, Base.Board.BoardLocation location);
}
