/*
 * Keeps three integer counts, props, dungeon and hero, on a single Sim entity and exposes them as
 * a context-wide value.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity roomStatsEntity => GetGroup(SimMatcher.RoomStats).GetSingleEntity();
    public RoomStatsComponent roomStats => roomStatsEntity.roomStats;
    public bool hasRoomStats => roomStatsEntity != null;

    /// <summary>
    /// First assignment only; a second call throws EntitasException rather than overwriting the
    /// counts.
    /// </summary>
    public SimEntity SetRoomStats(int newNumProps, int newNumDungeon, int newNumHero) {
        if (hasRoomStats) {
            throw new EntitasException("Could not set RoomStats!\n" + this + " already has an entity with RoomStatsComponent!",
                "You should check if the context already has a roomStatsEntity before setting it or use context.ReplaceRoomStats().");
        }
        var entity = CreateEntity();
        entity.AddRoomStats(newNumProps, newNumDungeon, newNumHero);
        return entity;
    }

    /// <summary>
    /// All three counts are written at once, so changing one requires passing the current values of
    /// the other two.
    /// </summary>
    public void ReplaceRoomStats(int newNumProps, int newNumDungeon, int newNumHero) {
        var entity = roomStatsEntity;
        if (entity == null) {
            entity = SetRoomStats(newNumProps, newNumDungeon, newNumHero);
        } else {
            entity.ReplaceRoomStats(newNumProps, newNumDungeon, newNumHero);
        }
    }

    /// <summary>
    /// Destroys the holder entity; throws if absent.
    /// </summary>
    public void RemoveRoomStats() {
        roomStatsEntity.Destroy();
    }
}
