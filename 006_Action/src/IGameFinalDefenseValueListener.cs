public partial interface IGameFinalDefenseValueListener {
	/// <summary>
	/// Game-entity callback receiving the integer final defense value.
	/// </summary>
	void OnFinalDefenseValue(GameEntity entity, int value);
}
