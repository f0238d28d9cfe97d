public partial interface ISimFinalDefenseValueListener {
	/// <summary>
	/// Simulation-entity callback receiving the integer final defense value.
	/// </summary>
	void OnFinalDefenseValue(SimEntity entity, int value);
}
