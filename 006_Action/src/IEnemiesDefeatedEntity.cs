/*
 * Lets an entity hold, replace or drop the list of defeated enemies as card data IDs.
 */
using Base.Card;
using Base.Utils;
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IEnemiesDefeatedEntity{
	EnemiesDefeatedComponent enemiesDefeated { get; }
	bool hasEnemiesDefeated { get; }

	void AddEnemiesDefeated(CardDataID[] newEnemies);
	void ReplaceEnemiesDefeated(CardDataID[] newEnemies);
	void RemoveEnemiesDefeated();
}
