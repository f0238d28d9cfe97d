using Base.Board;
using Entitas;

/// <summary>
/// General flags (ignoring any visual testing effects like Confused)
/// *Closed tile count as not walkable, impassable, or sight blocking.
/// *Doors/Blocking Rocks/Reverse Dominoes are walkable.
/// *Monsters/NPCs are walkable.
/// *Stairs behave as normal tiles.
/// *Pits (&amp; Lava) are walkable and impassable.
/// *Fire is walkable but not impassable.
/// *Teleports are walkable and impassable.
/// *Fields of Expire (or time tokens) behave as normal tiles.
/// *Gems are walkable.
/// *Choices are impassable.
///
/// If you are playing a hero with Confusion you gain the confuse field.
/// </summary>
[Game]
[Sim]
public sealed class ReachableViaComponent : IComponent {
    public BoardLocation[] unsmoothedOnTargetPath;
    public BoardLocation[] smoothedOnTargetPath;

    public BoardLocation[] unsmoothed4NeighborPath;
    public BoardLocation[] smoothed4NeighborPath;
}
