public partial interface IGameAttackValueModifierListener {
	/// <summary>
	/// Game-entity callback receiving an integer attack value modifier.
	/// </summary>
	void OnAttackValueModifier(GameEntity entity, int modifier);
}
