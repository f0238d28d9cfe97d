/*
 * Stores which of the six listed types a board location entity has.
 */
using Entitas;

[Game]
[Sim]
public sealed class BoardLocationEntityComponent : IComponent, IPersistableComponent {
    public enum Type {
        Stone,
        Wood,
        Cellar,
        Gravel,
        Sand,
        Dark
    }

    public Type type;
}
