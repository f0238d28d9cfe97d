/*
 * Declares listener-holding components for the Sim listener interfaces and for sound-trigger and
 * UI-action-queue listeners. Each keeps a list of subscribers, matching how the event systems here
 * read a value list from an entity and call each entry. [DontGenerate] keeps the Entitas code
 * generator from producing its usual accessors for these classes, so they exist here as
 * hand-written component types. An empty list simply means no callbacks are made.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using System.Collections.Generic;
using Godot;

/// <summary>
/// Each class below has the same shape: this attribute and one public list named value, holding the
/// subscribers for that listener interface.
/// </summary>
[DontGenerate]
public sealed class SimCardsInPileListenerComponent : IComponent {
    public List<ISimCardsInPileListener> value;
}
[DontGenerate]
public sealed class SimChannellingListenerComponent : IComponent {
    public List<ISimChannellingListener> value;
}
[DontGenerate]
public sealed class SimCollectedGoldListenerComponent : IComponent {
    public List<ISimCollectedGoldListener> value;
}
[DontGenerate]
public sealed class SimCollectedKeysListenerComponent : IComponent {
    public List<ISimCollectedKeysListener> value;
}
[DontGenerate]
public sealed class SimDefenseValueListenerComponent : IComponent {
    public List<ISimDefenseValueListener> value;
}
[DontGenerate]
public sealed class SimDefenseValueModifierListenerComponent : IComponent {
    public List<ISimDefenseValueModifierListener> value;
}
[DontGenerate]
public sealed class SimDestroyedListenerComponent : IComponent {
    public List<ISimDestroyedListener> value;
}
[DontGenerate]
public sealed class SimDungeonRunStatsListenerComponent : IComponent {
    public List<ISimDungeonRunStatsListener> value;
}
[DontGenerate]
public sealed class SimEnemiesDefeatedListenerComponent : IComponent {
    public List<ISimEnemiesDefeatedListener> value;
}
[DontGenerate]
public sealed class SimFinalAttackValueListenerComponent : IComponent {
    public List<ISimFinalAttackValueListener> value;
}
[DontGenerate]
public sealed class SimFinalDefenseValueListenerComponent : IComponent {
    public List<ISimFinalDefenseValueListener> value;
}
[DontGenerate]
public sealed class SimFinalSpellTargetListenerComponent : IComponent {
    public List<ISimFinalSpellTargetListener> value;
}
[DontGenerate]
public sealed class SimHealthListenerComponent : IComponent {
    public List<ISimHealthListener> value;
}
[DontGenerate]
public sealed class SimQuestStateListenerComponent : IComponent {
    public List<ISimQuestStateListener> value;
}
[DontGenerate]
public sealed class SimRoomStatsListenerComponent : IComponent {
    public List<ISimRoomStatsListener> value;
}
[DontGenerate]
public sealed class SimTeleportCounterListenerComponent : IComponent {
    public List<ISimTeleportCounterListener> value;
}
[DontGenerate]
public sealed class SimTurnListenerComponent : IComponent {
    public List<ISimTurnListener> value;
}
/// <summary>
/// The event system for this listener, SoundTriggerEventSystem, is registered in the game event
/// Feature rather than in the Sim one.
/// </summary>
[DontGenerate]
public sealed class SoundTriggerListenerComponent : IComponent {
    public List<ISoundTriggerListener> value;
}
/// <summary>
/// Likewise, UIActionQueueEventSystem is added only to the game event Feature, as the last system
/// in it.
/// </summary>
[DontGenerate]
public sealed class UIActionQueueListenerComponent : IComponent {
    public List<IUIActionQueueListener> value;
}
