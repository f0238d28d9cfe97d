/*
 * Data-less marker in Game, Sim and Input contexts, with an event on addition.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
[Input]
[Event(EventTarget.Any)]
public sealed class DestroyedComponent : IComponent {
}
