/*
 * Keeps the dungeon run's card ID array on a single Sim entity, located through the DungeonRunDeck
 * group each time a member runs.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    /// <summary>
    /// Returns null when absent and throws from GetSingleEntity if two entities carry the
    /// component.
    /// </summary>
    public SimEntity dungeonRunDeckEntity => GetGroup(SimMatcher.DungeonRunDeck).GetSingleEntity();
    public DungeonRunDeckComponent dungeonRunDeck => dungeonRunDeckEntity.dungeonRunDeck;
    public bool hasDungeonRunDeck => dungeonRunDeckEntity != null;

    public SimEntity SetDungeonRunDeck(Base.Card.CardDataID[] newCards) {
        if (hasDungeonRunDeck) {
            throw new EntitasException("Could not set DungeonRunDeck!\n" + this + " already has an entity with DungeonRunDeckComponent!",
                "You should check if the context already has a dungeonRunDeckEntity before setting it or use context.ReplaceDungeonRunDeck().");
        }
        var entity = CreateEntity();
        entity.AddDungeonRunDeck(newCards);
        return entity;
    }

    /// <summary>
    /// Works whether or not the holder exists: a missing one is created through SetDungeonRunDeck,
    /// an existing one is updated in place.
    /// </summary>
    public void ReplaceDungeonRunDeck(Base.Card.CardDataID[] newCards) {
        var entity = dungeonRunDeckEntity;
        if (entity == null) {
            entity = SetDungeonRunDeck(newCards);
        } else {
            entity.ReplaceDungeonRunDeck(newCards);
        }
    }

    public void RemoveDungeonRunDeck() {
        dungeonRunDeckEntity.Destroy();
    }
}
