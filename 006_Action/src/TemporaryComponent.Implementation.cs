/// <summary>
/// Fieldless persistable marker available to Game and Sim entities.
/// </summary>
[Game]
[Sim]
public sealed class TemporaryComponent : Entitas.IComponent, IPersistableComponent {
}
