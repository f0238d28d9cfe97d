/*
 * Lets an entity hold, replace or drop an integer poison value.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IPoisonEntity{
	PoisonComponent poison { get; }
	bool hasPoison { get; }

	void AddPoison(int newValue);
	void ReplacePoison(int newValue);
	void RemovePoison();
}
