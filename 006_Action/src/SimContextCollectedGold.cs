/*
 * Stores the collected gold count as a single-entity value in the Sim context, found by querying
 * the CollectedGold group on every access.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity collectedGoldEntity => GetGroup(SimMatcher.CollectedGold).GetSingleEntity();
    /// <summary>
    /// Dereferences the holder directly, so reading it before any Set or Replace throws a
    /// NullReferenceException; check hasCollectedGold first.
    /// </summary>
    public CollectedGoldComponent collectedGold => collectedGoldEntity.collectedGold;
    public bool hasCollectedGold => collectedGoldEntity != null;

    public SimEntity SetCollectedGold(int newValue) {
        if (hasCollectedGold) {
            throw new EntitasException("Could not set CollectedGold!\n" + this + " already has an entity with CollectedGoldComponent!",
                "You should check if the context already has a collectedGoldEntity before setting it or use context.ReplaceCollectedGold().");
        }
        var entity = CreateEntity();
        entity.AddCollectedGold(newValue);
        return entity;
    }

    /// <summary>
    /// ReplaceCollectedGold(10) on an empty context creates the holder; a later
    /// ReplaceCollectedGold(15) updates that same entity.
    /// </summary>
    public void ReplaceCollectedGold(int newValue) {
        var entity = collectedGoldEntity;
        if (entity == null) {
            entity = SetCollectedGold(newValue);
        } else {
            entity.ReplaceCollectedGold(newValue);
        }
    }

    public void RemoveCollectedGold() {
        collectedGoldEntity.Destroy();
    }
}
