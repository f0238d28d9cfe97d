/*
 * Stores the current floor and floor count together on one unique Sim entity, with context-level
 * accessors over the Floor group.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity floorEntity => GetGroup(SimMatcher.Floor).GetSingleEntity();
    public FloorComponent floor => floorEntity.floor;
    public bool hasFloor => floorEntity != null;

    public SimEntity SetFloor(int newFloor, int newNumFloors) {
        if (hasFloor) {
            throw new EntitasException("Could not set Floor!\n" + this + " already has an entity with FloorComponent!",
                "You should check if the context already has a floorEntity before setting it or use context.ReplaceFloor().");
        }
        var entity = CreateEntity();
        entity.AddFloor(newFloor, newNumFloors);
        return entity;
    }

    /// <summary>
    /// ReplaceFloor(1, 4) with no holder creates one through SetFloor; a following ReplaceFloor(2,
    /// 4) rewrites that entity's component without adding another.
    /// </summary>
    public void ReplaceFloor(int newFloor, int newNumFloors) {
        var entity = floorEntity;
        if (entity == null) {
            entity = SetFloor(newFloor, newNumFloors);
        } else {
            entity.ReplaceFloor(newFloor, newNumFloors);
        }
    }

    /// <summary>
    /// Destroys the holder; fails on null if none exists.
    /// </summary>
    public void RemoveFloor() {
        floorEntity.Destroy();
    }
}
