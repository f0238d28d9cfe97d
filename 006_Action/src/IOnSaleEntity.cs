/*
 * Read-write bool flag that marks an entity as on sale.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IOnSaleEntity{
	bool isOnSale { get; set; }
}
