/*
 * Lets an entity hold, replace or drop an integer x and y map location.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IMapLocationEntity{
	MapLocationComponent mapLocation { get; }
	bool hasMapLocation { get; }

	void AddMapLocation(int newX, int newY);
	void ReplaceMapLocation(int newX, int newY);
	void RemoveMapLocation();
}
