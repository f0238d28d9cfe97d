/*
 * Game-entity callback for card activation, with a flag for including the wiggle.
 */
using Godot;
using Base;

public partial interface IGameCardActiveListener {
	void OnCardActive(GameEntity entity, bool includingWiggle);
}
