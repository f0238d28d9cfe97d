public partial interface IGameFinalAttackValueListener {
	/// <summary>
	/// Game-entity callback receiving final attack value, type, and quick and slow flags.
	/// </summary>
	void OnFinalAttackValue(GameEntity entity, int value, Base.Card.AttackType attackType, bool quickAttack, bool slowAttack);
}
