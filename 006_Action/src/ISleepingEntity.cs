/*
 * Lets an entity hold, replace or drop an integer sleeping value.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ISleepingEntity{
	SleepingComponent sleeping { get; }
	bool hasSleeping { get; }

	void AddSleeping(int newValue);
	void ReplaceSleeping(int newValue);
	void RemoveSleeping();
}
