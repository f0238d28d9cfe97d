using Base.Board;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
public class BoardLocationComponent : IComponent
{
    /// <summary>
    /// Position of the entity on the board.
    /// </summary>
    public BoardLocation location;
}

// Represents the kind of board-interactable entities
[Game]
public class BoardLocationEntityComponent : IComponent
{
    public enum Type
    {
        Player,
        NPC,
        Prop, // stationary loot, enemy-cards, terrain cards 
    }

    /// <summary>
    /// Kind of board entity: player, NPC or stationary prop.
    /// </summary>
    public Type type;
}
