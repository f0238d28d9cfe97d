/// <summary>
/// Fieldless Game and Sim marker that lacks IPersistableComponent.
/// </summary>
[Game]
[Sim]
public sealed class TeleportableLocationComponent : Entitas.IComponent {
}
