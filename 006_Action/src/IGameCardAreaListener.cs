/*
 * Game-entity callback receiving a card area value for the entity.
 */
using Base;
using Base.Card;
using Godot;

public partial interface IGameCardAreaListener {
	void OnCardArea(GameEntity entity, Base.Card.CardArea area);
}
