using Base.Board;
using Entitas;

/// <summary>
/// General flags
/// *Closed tile count as not walkable, impassable, or sight blocking.
/// *Doors/Blocking Rocks BLOCK Line of sight. 
/// *Reverse Dominoes are walkable.
/// *Monsters/NPCs are walkable.
/// *Stairs behave as normal tiles.
/// *Pits (&amp; Lava) are walkable and impassable.
/// *Fire BLOCKS line of sight.
/// *Teleports are walkable and impassable.
/// *Fields of Expire (or time tokens) behave as normal tiles.
/// *Gems are walkable.
/// *Choices are impassable.
///
/// If you are playing a hero with Confusion you gain the confuse field.
/// </summary>
[Game]
[Sim]
public sealed class LineOfSightViaComponent : IComponent {
    public BoardLocation[] unsmoothedPath;
    public BoardLocation[] smoothedPath;
}
