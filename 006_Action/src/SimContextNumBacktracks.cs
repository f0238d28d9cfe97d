/*
 * Stores a backtrack count on one unique Sim entity and exposes lookup, first assignment, update
 * and removal at context level.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    /// <summary>
    /// GetSingleEntity gives null for an empty group and throws if more than one entity matches.
    /// </summary>
    public SimEntity numBacktracksEntity => GetGroup(SimMatcher.NumBacktracks).GetSingleEntity();
    public NumBacktracksComponent numBacktracks => numBacktracksEntity.numBacktracks;
    public bool hasNumBacktracks => numBacktracksEntity != null;

    public SimEntity SetNumBacktracks(int newNum) {
        if (hasNumBacktracks) {
            throw new EntitasException("Could not set NumBacktracks!\n" + this + " already has an entity with NumBacktracksComponent!",
                "You should check if the context already has a numBacktracksEntity before setting it or use context.ReplaceNumBacktracks().");
        }
        var entity = CreateEntity();
        entity.AddNumBacktracks(newNum);
        return entity;
    }

    /// <summary>
    /// Never throws for a missing holder: that case is routed to SetNumBacktracks, which creates
    /// it.
    /// </summary>
    public void ReplaceNumBacktracks(int newNum) {
        var entity = numBacktracksEntity;
        if (entity == null) {
            entity = SetNumBacktracks(newNum);
        } else {
            entity.ReplaceNumBacktracks(newNum);
        }
    }

    /// <summary>
    /// Destroys the holder; a missing one throws.
    /// </summary>
    public void RemoveNumBacktracks() {
        numBacktracksEntity.Destroy();
    }
}
