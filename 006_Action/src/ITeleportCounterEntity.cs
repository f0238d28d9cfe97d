/*
 * Lets an entity hold, replace or drop an integer teleport counter value.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ITeleportCounterEntity{
	TeleportCounterComponent teleportCounter { get; }
	bool hasTeleportCounter { get; }

	void AddTeleportCounter(int newValue);
	void ReplaceTeleportCounter(int newValue);
	void RemoveTeleportCounter();
}
