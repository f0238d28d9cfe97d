public partial interface ISimDefenseValueModifierListener {
	/// <summary>
	/// Simulation-entity callback receiving an integer defense value modifier.
	/// </summary>
	void OnDefenseValueModifier(SimEntity entity, int modifier);
}
