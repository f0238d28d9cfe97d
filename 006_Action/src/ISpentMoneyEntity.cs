/*
 * Lets an entity hold, replace or drop an integer spent-money value.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ISpentMoneyEntity{
	SpentMoneyComponent spentMoney { get; }
	bool hasSpentMoney { get; }

	void AddSpentMoney(int newValue);
	void ReplaceSpentMoney(int newValue);
	void RemoveSpentMoney();
}
