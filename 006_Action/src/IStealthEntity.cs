/*
 * Lets an entity hold, replace or drop an integer stealth value.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IStealthEntity{
	StealthComponent stealth { get; }
	bool hasStealth { get; }

	void AddStealth(int newValue);
	void ReplaceStealth(int newValue);
	void RemoveStealth();
}
