using System;

[Game]
[Sim]
public sealed class BoardLocationEntityComponent : Entitas.IComponent, IPersistableComponent {
    /// <summary>
    /// Kinds of location entity; saved by value, so reordering changes what saved data means.
    /// </summary>
    public enum Type {
        Stone,
        Wood,
        Cellar,
        Gravel,
        Sand,
        Dark,
        Null, MONSTERS, DEFAULT, NPCS, TRAPS, DARKNESS, PROPS, Enemy1, Hidden, Dungeon, Hero, Deltaground, Delta2, Tunnel, Delta1, Ensorcelled, Enemy3, Pist, Shrine, Forest, Normal, GOLD, FOG_OF_WAR, VISITED_EMPTY
    }

    public Type type;
}
