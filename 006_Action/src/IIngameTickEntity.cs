/*
 * Lets an entity hold, replace or drop a long in-game tick count.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IIngameTickEntity{
	IngameTickComponent ingameTick { get; }
	bool hasIngameTick { get; }

	void AddIngameTick(long newTick);
	void ReplaceIngameTick(long newTick);
	void RemoveIngameTick();
}
