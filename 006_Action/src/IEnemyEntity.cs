/*
 * Read-write bool flag that marks an entity as an enemy.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IEnemyEntity{
	bool isEnemy { get; set; }
}
