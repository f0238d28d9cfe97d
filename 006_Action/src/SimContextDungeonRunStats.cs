/*
 * Holds a DungeonRunStatsV1 value on one unique Sim entity and exposes get, set, replace and
 * remove at context level.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity dungeonRunStatsEntity => GetGroup(SimMatcher.DungeonRunStats).GetSingleEntity();
    /// <summary>
    /// Reads through the holder without a null check; with no holder this throws, so test
    /// hasDungeonRunStats beforehand.
    /// </summary>
    public DungeonRunStatsComponent dungeonRunStats => dungeonRunStatsEntity.dungeonRunStats;
    public bool hasDungeonRunStats => dungeonRunStatsEntity != null;

    /// <summary>
    /// Use only for first assignment: a second call throws EntitasException instead of overwriting.
    /// </summary>
    public SimEntity SetDungeonRunStats(Base.Utils.DungeonRunStatsV1 newValue) {
        if (hasDungeonRunStats) {
            throw new EntitasException("Could not set DungeonRunStats!\n" + this + " already has an entity with DungeonRunStatsComponent!",
                "You should check if the context already has a dungeonRunStatsEntity before setting it or use context.ReplaceDungeonRunStats().");
        }
        var entity = CreateEntity();
        entity.AddDungeonRunStats(newValue);
        return entity;
    }

    public void ReplaceDungeonRunStats(Base.Utils.DungeonRunStatsV1 newValue) {
        var entity = dungeonRunStatsEntity;
        if (entity == null) {
            entity = SetDungeonRunStats(newValue);
        } else {
            entity.ReplaceDungeonRunStats(newValue);
        }
    }

    /// <summary>
    /// Precondition: a holder exists; removal destroys that entity.
    /// </summary>
    public void RemoveDungeonRunStats() {
        dungeonRunStatsEntity.Destroy();
    }
}
