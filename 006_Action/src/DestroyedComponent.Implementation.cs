/*
 * Fieldless flag shared by the Game, Sim and Input contexts, with self events.
 */
using Entitas.CodeGeneration.Attributes;

[Event(EventTarget.Self)]
[Game]
[Sim]
[Input]
public sealed class DestroyedComponent : Entitas.IComponent {
}
