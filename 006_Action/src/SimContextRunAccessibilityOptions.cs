/*
 * Stores one RunAccessibilityOptions value on a single Sim entity and exposes it as context-level
 * state, re-querying the RunAccessibilityOptions group for each member.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    /// <summary>
    /// Null when no holder exists; GetSingleEntity throws if more than one entity carries the
    /// component.
    /// </summary>
    public SimEntity runAccessibilityOptionsEntity => GetGroup(SimMatcher.RunAccessibilityOptions).GetSingleEntity();
    /// <summary>
    /// Dereferences the holder without a check, so reading before assignment throws.
    /// </summary>
    public RunAccessibilityOptionsComponent runAccessibilityOptions => runAccessibilityOptionsEntity.runAccessibilityOptions;
    public bool hasRunAccessibilityOptions => runAccessibilityOptionsEntity != null;

    public SimEntity SetRunAccessibilityOptions(Base.Utils.RunAccessibilityOptions newAo) {
        if (hasRunAccessibilityOptions) {
            throw new EntitasException("Could not set RunAccessibilityOptions!\n" + this + " already has an entity with RunAccessibilityOptionsComponent!",
                "You should check if the context already has a runAccessibilityOptionsEntity before setting it or use context.ReplaceRunAccessibilityOptions().");
        }
        var entity = CreateEntity();
        entity.AddRunAccessibilityOptions(newAo);
        return entity;
    }

    /// <summary>
    /// Routes to SetRunAccessibilityOptions when absent, otherwise replaces the component on the
    /// existing holder, so it never raises the duplicate exception.
    /// </summary>
    public void ReplaceRunAccessibilityOptions(Base.Utils.RunAccessibilityOptions newAo) {
        var entity = runAccessibilityOptionsEntity;
        if (entity == null) {
            entity = SetRunAccessibilityOptions(newAo);
        } else {
            entity.ReplaceRunAccessibilityOptions(newAo);
        }
    }

    public void RemoveRunAccessibilityOptions() {
        runAccessibilityOptionsEntity.Destroy();
    }
}
