/*
 * Read-write bool flag that marks an entity as origin relevant.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IOriginRelevantEntity{
	bool isOriginRelevant { get; set; }
}
