/*
 * Lets an entity hold, replace or drop its EntityID.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IIDEntity{
	IDComponent iD { get; }
	bool hasID { get; }

	void AddID(EntityID newValue);
	void ReplaceID(EntityID newValue);
	void RemoveID();
}
