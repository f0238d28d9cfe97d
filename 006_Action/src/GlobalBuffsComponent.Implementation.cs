/*
 * Unique persistable buff array, one per context, empty by default.
 */
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Unique]
public sealed class GlobalBuffsComponent : Entitas.IComponent, IPersistableComponent {
    public IBuff[] Buffs = new IBuff[] { };
}
