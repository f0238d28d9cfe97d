/*
 * Single buff list per context, since Unique allows only one holder.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Unique]
public sealed class GlobalBuffsComponent : IComponent, IPersistableComponent {
    public IBuff[] Buffs = new IBuff[0];
}
