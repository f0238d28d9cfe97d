/*
 * Holds the turn number on a single Sim entity and wraps its lookup, creation, update and removal
 * as context members.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity turnEntity => GetGroup(SimMatcher.Turn).GetSingleEntity();
    /// <summary>
    /// Reading with no holder throws; hasTurn tells whether one exists.
    /// </summary>
    public TurnComponent turn => turnEntity.turn;
    public bool hasTurn => turnEntity != null;

    public SimEntity SetTurn(int newTurn) {
        if (hasTurn) {
            throw new EntitasException("Could not set Turn!\n" + this + " already has an entity with TurnComponent!",
                "You should check if the context already has a turnEntity before setting it or use context.ReplaceTurn().");
        }
        var entity = CreateEntity();
        entity.AddTurn(newTurn);
        return entity;
    }

    /// <summary>
    /// ReplaceTurn(1) on an empty context creates the holder; ReplaceTurn(2) updates it in place.
    /// </summary>
    public void ReplaceTurn(int newTurn) {
        var entity = turnEntity;
        if (entity == null) {
            entity = SetTurn(newTurn);
        } else {
            entity.ReplaceTurn(newTurn);
        }
    }

    public void RemoveTurn() {
        turnEntity.Destroy();
    }
}
