/*
 * Holds the room index, room count and boss-room flag together on one unique Sim entity, accessed
 * at context level through the Room group.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity roomEntity => GetGroup(SimMatcher.Room).GetSingleEntity();
    /// <summary>
    /// Throws when no holder exists; check hasRoom first.
    /// </summary>
    public RoomComponent room => roomEntity.room;
    public bool hasRoom => roomEntity != null;

    public SimEntity SetRoom(int newRoom, int newNumRooms, bool newIsBossRoom) {
        if (hasRoom) {
            throw new EntitasException("Could not set Room!\n" + this + " already has an entity with RoomComponent!",
                "You should check if the context already has a roomEntity before setting it or use context.ReplaceRoom().");
        }
        var entity = CreateEntity();
        entity.AddRoom(newRoom, newNumRooms, newIsBossRoom);
        return entity;
    }

    /// <summary>
    /// ReplaceRoom(0, 5, false) with no holder creates one; ReplaceRoom(4, 5, true) later
    /// overwrites all three values on that entity.
    /// </summary>
    public void ReplaceRoom(int newRoom, int newNumRooms, bool newIsBossRoom) {
        var entity = roomEntity;
        if (entity == null) {
            entity = SetRoom(newRoom, newNumRooms, newIsBossRoom);
        } else {
            entity.ReplaceRoom(newRoom, newNumRooms, newIsBossRoom);
        }
    }

    public void RemoveRoom() {
        roomEntity.Destroy();
    }
}
