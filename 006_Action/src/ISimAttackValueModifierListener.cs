public partial interface ISimAttackValueModifierListener {
	/// <summary>
	/// Simulation-entity callback receiving an integer attack value modifier.
	/// </summary>
	void OnAttackValueModifier(SimEntity entity, int modifier);
}
