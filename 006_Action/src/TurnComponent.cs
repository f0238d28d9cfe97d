/*
 * Singleton turn counter in the Game and Sim contexts, raising events on its entity when changed.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game, Sim, Unique]
[Event(EventTarget.Self)]
public sealed class TurnComponent : IComponent, IPersistableComponent {
    public int turn;
}
