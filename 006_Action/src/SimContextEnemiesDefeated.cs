/*
 * Tracks an array of defeated enemy card IDs as a context-wide value on a single Sim entity,
 * looked up through the EnemiesDefeated group.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity enemiesDefeatedEntity => GetGroup(SimMatcher.EnemiesDefeated).GetSingleEntity();
    public EnemiesDefeatedComponent enemiesDefeated => enemiesDefeatedEntity.enemiesDefeated;
    public bool hasEnemiesDefeated => enemiesDefeatedEntity != null;

    public SimEntity SetEnemiesDefeated(Base.Card.CardDataID[] newEnemies) {
        if (hasEnemiesDefeated) {
            throw new EntitasException("Could not set EnemiesDefeated!\n" + this + " already has an entity with EnemiesDefeatedComponent!",
                "You should check if the context already has a enemiesDefeatedEntity before setting it or use context.ReplaceEnemiesDefeated().");
        }
        var entity = CreateEntity();
        entity.AddEnemiesDefeated(newEnemies);
        return entity;
    }

    /// <summary>
    /// Chooses the path by the holder's presence: none means a new entity via SetEnemiesDefeated,
    /// otherwise the existing entity's component is replaced.
    /// </summary>
    public void ReplaceEnemiesDefeated(Base.Card.CardDataID[] newEnemies) {
        var entity = enemiesDefeatedEntity;
        if (entity == null) {
            entity = SetEnemiesDefeated(newEnemies);
        } else {
            entity.ReplaceEnemiesDefeated(newEnemies);
        }
    }

    /// <summary>
    /// Throws on a null holder, so pair with hasEnemiesDefeated when removal may repeat.
    /// </summary>
    public void RemoveEnemiesDefeated() {
        enemiesDefeatedEntity.Destroy();
    }
}
