/*
 * Lets an entity hold, replace or drop a final attack: its integer value, attack type, and quick
 * and slow attack flags.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Card;

public interface IFinalAttackValueEntity{
	FinalAttackValueComponent finalAttackValue { get; }
	bool hasFinalAttackValue { get; }

	void AddFinalAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack);
	void ReplaceFinalAttackValue(int newValue, AttackType newAttackType, bool newQuickAttack, bool newSlowAttack);
	void RemoveFinalAttackValue();
}
