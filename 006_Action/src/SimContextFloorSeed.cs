/*
 * Keeps a floor seed integer as a single-entity value in the Sim context, queried from the
 * FloorSeed group on each access.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity floorSeedEntity => GetGroup(SimMatcher.FloorSeed).GetSingleEntity();
    /// <summary>
    /// No null guard: accessing this with no holder throws.
    /// </summary>
    public FloorSeedComponent floorSeed => floorSeedEntity.floorSeed;
    public bool hasFloorSeed => floorSeedEntity != null;

    /// <summary>
    /// Refuses to create a second holder, throwing EntitasException when one is present.
    /// </summary>
    public SimEntity SetFloorSeed(int newSeed) {
        if (hasFloorSeed) {
            throw new EntitasException("Could not set FloorSeed!\n" + this + " already has an entity with FloorSeedComponent!",
                "You should check if the context already has a floorSeedEntity before setting it or use context.ReplaceFloorSeed().");
        }
        var entity = CreateEntity();
        entity.AddFloorSeed(newSeed);
        return entity;
    }

    public void ReplaceFloorSeed(int newSeed) {
        var entity = floorSeedEntity;
        if (entity == null) {
            entity = SetFloorSeed(newSeed);
        } else {
            entity.ReplaceFloorSeed(newSeed);
        }
    }

    /// <summary>
    /// Needs a holder to exist; destroys that entity.
    /// </summary>
    public void RemoveFloorSeed() {
        floorSeedEntity.Destroy();
    }
}
