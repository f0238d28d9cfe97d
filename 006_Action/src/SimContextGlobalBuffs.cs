/*
 * Holds an IBuff array on one unique Sim entity so buffs can be read and swapped as a context-wide
 * value.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    /// <summary>
    /// Null if no entity has GlobalBuffs.
    /// </summary>
    public SimEntity globalBuffsEntity => GetGroup(SimMatcher.GlobalBuffs).GetSingleEntity();
    public GlobalBuffsComponent globalBuffs => globalBuffsEntity.globalBuffs;
    public bool hasGlobalBuffs => globalBuffsEntity != null;

    /// <summary>
    /// Throws when a holder exists; ReplaceGlobalBuffs is the call that handles both states.
    /// </summary>
    public SimEntity SetGlobalBuffs(IBuff[] newBuffs) {
        if (hasGlobalBuffs) {
            throw new EntitasException("Could not set GlobalBuffs!\n" + this + " already has an entity with GlobalBuffsComponent!",
                "You should check if the context already has a globalBuffsEntity before setting it or use context.ReplaceGlobalBuffs().");
        }
        var entity = CreateEntity();
        entity.AddGlobalBuffs(newBuffs);
        return entity;
    }

    /// <summary>
    /// Swapping buffs means passing a whole new array; an absent holder is first created through
    /// SetGlobalBuffs.
    /// </summary>
    public void ReplaceGlobalBuffs(IBuff[] newBuffs) {
        var entity = globalBuffsEntity;
        if (entity == null) {
            entity = SetGlobalBuffs(newBuffs);
        } else {
            entity.ReplaceGlobalBuffs(newBuffs);
        }
    }

    public void RemoveGlobalBuffs() {
        globalBuffsEntity.Destroy();
    }
}
