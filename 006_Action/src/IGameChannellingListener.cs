/*
 * Game-entity callback receiving an integer channelling value.
 */
using Godot;

public partial interface IGameChannellingListener {
	void OnChannelling(GameEntity entity, int value);
}
