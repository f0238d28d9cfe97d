/*
 * Keeps a remaining-undo count on one unique Sim entity and exposes it as context-level state
 * through the UndosLeft group.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity undosLeftEntity => GetGroup(SimMatcher.UndosLeft).GetSingleEntity();
    public UndosLeftComponent undosLeft => undosLeftEntity.undosLeft;
    public bool hasUndosLeft => undosLeftEntity != null;

    /// <summary>
    /// Throws if a holder already exists, so this path never adds a second.
    /// </summary>
    public SimEntity SetUndosLeft(int newNum) {
        if (hasUndosLeft) {
            throw new EntitasException("Could not set UndosLeft!\n" + this + " already has an entity with UndosLeftComponent!",
                "You should check if the context already has a undosLeftEntity before setting it or use context.ReplaceUndosLeft().");
        }
        var entity = CreateEntity();
        entity.AddUndosLeft(newNum);
        return entity;
    }

    /// <summary>
    /// Creates the holder when missing, otherwise replaces the count on it, so callers need no
    /// presence check.
    /// </summary>
    public void ReplaceUndosLeft(int newNum) {
        var entity = undosLeftEntity;
        if (entity == null) {
            entity = SetUndosLeft(newNum);
        } else {
            entity.ReplaceUndosLeft(newNum);
        }
    }

    /// <summary>
    /// Throws if no holder exists.
    /// </summary>
    public void RemoveUndosLeft() {
        undosLeftEntity.Destroy();
    }
}
