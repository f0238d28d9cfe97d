/*
 * Simulation-entity callback receiving a card area value for the entity.
 */
using Base;
using Base.Card;

public partial interface ISimCardAreaListener {
	void OnCardArea(SimEntity entity, Base.Card.CardArea area);
}
