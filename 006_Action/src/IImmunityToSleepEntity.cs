/*
 * Read-write flag for whether an entity has immunity to sleep.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IImmunityToSleepEntity{
	bool hasImmunityToSleep { get; set; }
}
