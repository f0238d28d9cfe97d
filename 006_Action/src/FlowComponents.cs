using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base;
using Base.Board;

/// <summary>
/// Switch while either player or enemies are moving really fast to handle the on board UI logic.
/// </summary>
[Game]
[Sim]
[Unique]
public sealed class QuickTurnComponent : IComponent
{
}

/// <summary>
/// Component used to indicate the latest room's phase.
/// </summary>
[Game]
[Unique]
public sealed class RoomPhaseComponent : IComponent
{
    /// <summary>
    /// Unique and Game-only, so the simulation context never holds a room phase.
    /// </summary>
    public RoomPhase phase;
}

/// <summary>
/// Component that indicates that a card is being hovered on by the UI.
/// </summary>
[Game]
[Unique]
public sealed class UIMouseHoveredComponent : IComponent
{
}

/// <summary>
/// Component that indicates that the board UI is pressed with touch navigation.
/// </summary>
[Game]
[Unique]
public sealed class UITouchPressedComponent : IComponent
{
}

/// <summary>
/// Component that indicates the UI has queued up an action to be executed.
/// </summary>
[Game]
public sealed class QueuedUIActionComponent : IComponent
{
    /// <summary>
    /// Not unique, unlike CurrentUIAction, so several queued UI actions can exist at the same time.
    /// </summary>
    public int atTick;
    public EntityID target;
}

/// <summary>
/// Component that indicates the UI has an action executing.
/// </summary>
[Game]
[Unique]
public sealed class CurrentUIActionComponent : IComponent
{
}

/// <summary>
/// Component that gives an ordered list of on board entities that are requested via the UI.
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Unique]
public sealed class UIActionQueueComponent : IComponent
{
    /// <summary>
    /// Order matters: the summary defines this as an ordered request list. It starts empty so event
    /// listeners always receive an array.
    /// </summary>
    public BoardLocation[] queue = new BoardLocation[0];
}
