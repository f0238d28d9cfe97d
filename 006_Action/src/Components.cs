/*
 * Declares the Entitas components for run, floor, room and overworld state. [Game, Sim] places a
 * component in both contexts, and Unique allows one instance per context. Event attributes give
 * rise to listener components such as GameAnyRoomClearedListenerComponent.
 */
using Base.Board;
using Base.Card;
using Base.Utils;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game, Unique]
public sealed class FloorWonComponent : IComponent, IPersistableComponent { }

/// <summary>
/// EventTarget.Any lets listeners hear RoomCleared on any entity, and the matching list lives in
/// GameAnyRoomClearedListenerComponent.
/// </summary>
[Event(EventTarget.Any), Game, Sim]
public sealed class RoomClearedComponent : IComponent, IPersistableComponent {
    /// <summary>
    /// Keys the RoomCleared entity index built in Contexts, so GetEntitiesWithRoomCleared(room)
    /// returns the entities carrying RoomCleared for that room number.
    /// </summary>
    [EntityIndex]
    public int room;
}

[Game, Unique]
public sealed class MoveToNextFloorComponent : IComponent { }

[Game, Unique]
public sealed class RunLostComponent : IComponent { }

[Game, Unique]
public sealed class HeroDiedComponent : IComponent { }

// Loot rule
[Game, Sim]
public sealed class LootDropComponent : IComponent {
    public bool isTrinket;
    public int seedOffset;
    public bool canContainSealOfFate;
}

[Game, Sim]
public sealed class BacktrackPunishmentComponent : IComponent { }

[Game, Sim]
public sealed class ChooseRoomComponent : IComponent {
    public RoomChoiceData[] choices;
}

[Game, Sim]
public sealed class ChosenRoomComponent : IComponent {
    public RoomChoiceData choice;
}

[Game, Sim, Unique]
public sealed class SpentWingedKeyComponent : IComponent, IPersistableComponent {}

[Game, Sim]
public sealed class TalkToNPCComponent : IComponent {
    public CardDataID npcCardID;
}

[Game, Sim]
public sealed class TalkToQuestGiverComponent : IComponent
{
    public IQuestDetails questDetails;
}

[Game, Sim]
public sealed class SpentMoneyComponent : IComponent {
    public int value;
}

[Game, Sim]
public sealed class AffectedCardsComponent : IComponent {
    public CardDataID[] cardIDs;
}

[Game, Sim]
public sealed class AcceptQuestComponent : IComponent { }

[Game, Sim, Unique]
public sealed class RunDifficultyComponent : IComponent, IPersistableComponent {
    public int difficulty;
}

[Game, Sim, Unique]
public sealed class RunAccessibilityOptionsComponent : IComponent, IPersistableComponent
{
    public RunAccessibilityOptions ao;
}

[Game, Sim, Unique]
public sealed class NumBacktracksComponent : IComponent, IPersistableComponent {
    public int num;
}

[Game, Sim, Unique]
public sealed class IngameTickComponent: IComponent {
    public long tick;
}

[Game, Sim]
public sealed class OriginRelevantComponent: IComponent {}

[Game, Sim, Unique]
public sealed class RoomComponent: IComponent, IPersistableComponent {
    /// <summary>
    /// The room number that GetRandomSeedForIngameRoom passes to MyRandom.DeriveSeed together with
    /// the floor seed and a modifier.
    /// </summary>
    public int room;
    public int numRooms;
    public bool isBossRoom;
}

// Counts of how many game actions of each type the player has taken this room
[Game, Sim, Unique, Event(EventTarget.Self)]
public sealed class RoomStatsComponent: IComponent, IPersistableComponent {
    public int numProps;
    public int numDungeon;
    public int numHero;
}

[Game, Sim, Unique]
public sealed class FloorComponent: IComponent, IPersistableComponent {
    public int floor;
    public int numFloors;
}

[Game, Sim, Unique]
public sealed class FloorSeedComponent: IComponent, IPersistableComponent {
    public int seed;
}

[Game, Sim, Unique]
public sealed class UndosLeftComponent: IComponent, IPersistableComponent {
    public int num;
}

// Current overworld location
[Game, Sim]
public sealed class MapLocationComponent: IComponent {
    /// <summary>
    /// Grid coordinates on the overworld map. The component is not Unique, so several entities can
    /// each hold one.
    /// </summary>
    public int x, y;
}

[Game, Sim, Unique]
public sealed class OnMezzanineComponent : IComponent, IPersistableComponent { }
