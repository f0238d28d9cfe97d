/*
 * Lets an entity hold, replace or drop a single integer final defense value.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IFinalDefenseValueEntity{
	FinalDefenseValueComponent finalDefenseValue { get; }
	bool hasFinalDefenseValue { get; }

	void AddFinalDefenseValue(int newValue);
	void ReplaceFinalDefenseValue(int newValue);
	void RemoveFinalDefenseValue();
}
