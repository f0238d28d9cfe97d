/*
 * Keeps the in-game tick as a long on a single Sim entity, with context-level access through the
 * IngameTick group.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity ingameTickEntity => GetGroup(SimMatcher.IngameTick).GetSingleEntity();
    /// <summary>
    /// Throws when no holder exists because the entity is dereferenced directly; hasIngameTick
    /// reports presence.
    /// </summary>
    public IngameTickComponent ingameTick => ingameTickEntity.ingameTick;
    public bool hasIngameTick => ingameTickEntity != null;

    public SimEntity SetIngameTick(long newTick) {
        if (hasIngameTick) {
            throw new EntitasException("Could not set IngameTick!\n" + this + " already has an entity with IngameTickComponent!",
                "You should check if the context already has a ingameTickEntity before setting it or use context.ReplaceIngameTick().");
        }
        var entity = CreateEntity();
        entity.AddIngameTick(newTick);
        return entity;
    }

    /// <summary>
    /// ReplaceIngameTick(0) on an empty context creates the holder; ReplaceIngameTick(1) afterwards
    /// updates it in place.
    /// </summary>
    public void ReplaceIngameTick(long newTick) {
        var entity = ingameTickEntity;
        if (entity == null) {
            entity = SetIngameTick(newTick);
        } else {
            entity.ReplaceIngameTick(newTick);
        }
    }

    /// <summary>
    /// Requires a holder.
    /// </summary>
    public void RemoveIngameTick() {
        ingameTickEntity.Destroy();
    }
}
