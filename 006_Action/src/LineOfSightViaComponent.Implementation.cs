/// <summary>
/// Holds an unsmoothed and a smoothed path of board locations.
/// </summary>
[Game]
[Sim]
public sealed class LineOfSightViaComponent : Entitas.IComponent {
    public Base.Board.BoardLocation[] unsmoothedPath;
    public Base.Board.BoardLocation[] smoothedPath;
}
