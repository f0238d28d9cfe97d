public partial interface ISimFinalAttackValueListener {
	/// <summary>
	/// Simulation-entity callback receiving final attack value, type, and quick and slow flags.
	/// </summary>
	void OnFinalAttackValue(SimEntity entity, int value, Base.Card.AttackType attackType, bool quickAttack, bool slowAttack);
}
