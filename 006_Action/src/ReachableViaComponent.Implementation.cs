/// <summary>
/// Holds two path pairs as board-location arrays, each with an unsmoothed and a smoothed form: one
/// on-target pair and one four-neighbor pair.
/// </summary>
[Game]
[Sim]
public sealed class ReachableViaComponent : Entitas.IComponent {
    public Base.Board.BoardLocation[] unsmoothedOnTargetPath;
    public Base.Board.BoardLocation[] smoothedOnTargetPath;
    public Base.Board.BoardLocation[] unsmoothed4NeighborPath;
    public Base.Board.BoardLocation[] smoothed4NeighborPath;
}
