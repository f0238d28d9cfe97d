/*
 * Lets an entity hold the current floor number and the total floor count.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IFloorEntity{
	FloorComponent floor { get; }
	bool hasFloor { get; }

	void AddFloor(int newFloor, int newNumFloors);
	void ReplaceFloor(int newFloor, int newNumFloors);
	void RemoveFloor();
}
