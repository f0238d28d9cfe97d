public partial interface ISimDefenseValueListener {
	/// <summary>
	/// Simulation-entity callback receiving an integer defense value.
	/// </summary>
	void OnDefenseValue(SimEntity entity, int value);
}
