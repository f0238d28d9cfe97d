/// <summary>
/// Holds an unsmoothed and a smoothed board-location path, without IPersistableComponent.
/// </summary>
[Game]
[Sim]
public sealed class LineOfSight8DirectionViaComponent : Entitas.IComponent {
    public Base.Board.BoardLocation[] unsmoothedPath;
    public Base.Board.BoardLocation[] smoothedPath;
}
