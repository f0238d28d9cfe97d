/// <summary>
/// Fieldless marker component in Game and Sim, without the persistable interface.
/// </summary>
[Game]
[Sim]
public sealed class SpellInteractableComponent : Entitas.IComponent {
}
