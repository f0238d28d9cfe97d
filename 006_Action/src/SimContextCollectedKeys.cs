/*
 * Keeps the collected key count on one unique Sim entity and wraps its lookup, creation, update
 * and removal as context-level operations.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity collectedKeysEntity => GetGroup(SimMatcher.CollectedKeys).GetSingleEntity();
    public CollectedKeysComponent collectedKeys => collectedKeysEntity.collectedKeys;
    public bool hasCollectedKeys => collectedKeysEntity != null;

    /// <summary>
    /// Throws if a holder already exists, so this path never adds a second entity.
    /// </summary>
    public SimEntity SetCollectedKeys(int newValue) {
        if (hasCollectedKeys) {
            throw new EntitasException("Could not set CollectedKeys!\n" + this + " already has an entity with CollectedKeysComponent!",
                "You should check if the context already has a collectedKeysEntity before setting it or use context.ReplaceCollectedKeys().");
        }
        var entity = CreateEntity();
        entity.AddCollectedKeys(newValue);
        return entity;
    }

    public void ReplaceCollectedKeys(int newValue) {
        var entity = collectedKeysEntity;
        if (entity == null) {
            entity = SetCollectedKeys(newValue);
        } else {
            entity.ReplaceCollectedKeys(newValue);
        }
    }

    /// <summary>
    /// Destroys the whole holder entity, not just the component, and needs one to exist or the null
    /// access throws.
    /// </summary>
    public void RemoveCollectedKeys() {
        collectedKeysEntity.Destroy();
    }
}
