/*
 * Game-entity callback receiving the entity IDs of the cards in a pile.
 */
using Godot;

public partial interface IGameCardsInPileListener {
	void OnCardsInPile(GameEntity entity, EntityID[] cardEntityIDs);
}
