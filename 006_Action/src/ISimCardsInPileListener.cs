public partial interface ISimCardsInPileListener {
	/// <summary>
	/// Simulation-entity callback receiving entity IDs of the cards in a pile.
	/// </summary>
	void OnCardsInPile(SimEntity entity, EntityID[] cardEntityIDs);
}
