/// <summary>
/// Stores an unsmoothed and a smoothed board-location path for an entity.
/// </summary>
[Game]
[Sim]
public sealed class Approachable8NeighborComponent : Entitas.IComponent {
    public Base.Board.BoardLocation[] unsmoothedPath;
    public Base.Board.BoardLocation[] smoothedPath;
}
