/*
 * Lets an entity hold, replace or drop health as current and maximum values.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IHealthEntity{
	HealthComponent health { get; }
	bool hasHealth { get; }

	void AddHealth(int newValue, int newMax);
	void ReplaceHealth(int newValue, int newMax);
	void RemoveHealth();
}
