/*
 * Lets an entity hold, replace or drop an integer trinket counter.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ITrinketCounterEntity{
	TrinketCounterComponent trinketCounter { get; }
	bool hasTrinketCounter { get; }

	void AddTrinketCounter(int newCounter);
	void ReplaceTrinketCounter(int newCounter);
	void RemoveTrinketCounter();
}
