/// <summary>
/// Persistable integer counter stored on a Game or Sim entity.
/// </summary>
[Game]
[Sim]
public sealed class TrinketCounterComponent : Entitas.IComponent, IPersistableComponent {
    public int counter;
}
