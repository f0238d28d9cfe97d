/*
 * Simulation-entity callback receiving attack value, attack type, and quick and slow flags.
 */
using Base.Card;
using Base;

public partial interface ISimAttackValueListener {
	void OnAttackValue(SimEntity entity, int value, Base.Card.AttackType attackType, bool quickAttack, bool slowAttack);
}
