/*
 * Persistable component that gives an entity one value of its nested six-member Type enum.
 */
using System;

[Game]
[Sim]
public sealed class BoardLocationEntityComponent : Entitas.IComponent, IPersistableComponent {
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
