/*
 * Lets an entity hold, replace or drop an integer floor seed.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IFloorSeedEntity{
	FloorSeedComponent floorSeed { get; }
	bool hasFloorSeed { get; }

	void AddFloorSeed(int newSeed);
	void ReplaceFloorSeed(int newSeed);
	void RemoveFloorSeed();
}
