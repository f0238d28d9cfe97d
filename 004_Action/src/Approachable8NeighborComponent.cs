using Base.Board;
using Entitas;

//* It checks if we can walk to a neighbor tiles (8Neighbor).
[Game]
[Sim]
public sealed class Approachable8NeighborComponent : IComponent {
    /// <summary>
    /// Path to a tile next to the target in any of 8 directions.
    /// </summary>
    public BoardLocation[] unsmoothedPath;

    public BoardLocation[] smoothedPath;
}
