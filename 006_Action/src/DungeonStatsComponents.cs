using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Utils;
using Base.Card;

/// <summary>
/// Component refer to the hero character
/// </summary>
[Game]
[Sim]
[Unique]
public sealed class HeroComponent : IComponent, IPersistableComponent { }

/// <summary>
/// Last amount of gold collected by using a trinket.
/// This is used for simulating the Happy pig trinket in SimEnemy.
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
[Unique]
public sealed class CollectedGoldComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// A plain int, so it reads 0 until something assigns it. The summary describes it as the last
    /// amount collected, not a running total.
    /// </summary>
    public int value;
}

/// <summary>
/// Last amount of keys collected by using a trinket.
/// This is used for simulating the equivalent of Happy pig trinket in SimEnemy if it existed for keys.
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
[Unique]
public sealed class CollectedKeysComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Like CollectedGold, this holds the most recent amount rather than a sum, and reads 0 until
    /// assigned.
    /// </summary>
    public int value;
}

/// <summary>
/// Component to keep track of quests completed and failed.
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
[Unique]
public sealed class QuestStateComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Neither array has an initializer, so both are null until assigned. Readers must handle null
    /// as well as empty.
    /// </summary>
    public string[] completedQuests;
    public string[] failedQuests;
}

/// <summary>
/// Component to describe individual quest details.
/// </summary>
[Game]
[Sim]
public sealed class QuestDetailsComponent : IComponent, IPersistableComponent
{
    public IQuestDetails details;
}

/// <summary>
/// Component to hold the ID of an individual quest.
/// </summary>
[Game]
[Sim]
public sealed class QuestIDComponent : IComponent, IPersistableComponent
{
    public string questID;
}

/// <summary>
/// Component to keep track of the state of things which have been accomplished during the current dungeon run.
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
[Unique]
public sealed class DungeonRunStatsComponent : IComponent, IPersistableComponent
{
    public DungeonRunStatsV1 value;
}

/// <summary>
/// Component to keep track of the total deck of the current dungeon run.
/// </summary>
[Game]
[Sim]
[Unique]
public sealed class DungeonRunDeckComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Starts as an empty array, not null, so code can enumerate the deck before any card is
    /// recorded.
    /// </summary>
    public CardDataID[] cards = new CardDataID[0];
}

/// <summary>
/// Component to keep track of the enemies defeated during the current dungeon run.
/// </summary>
[Event(EventTarget.Self)]
[Game]
[Sim]
[Unique]
public sealed class EnemiesDefeatedComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Starts empty rather than null for the same reason as the run deck: a listener firing before
    /// the first kill still gets an array.
    /// </summary>
    public CardDataID[] enemies = new CardDataID[0];
}
