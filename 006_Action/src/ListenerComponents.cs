/*
 * Declares listener-holding components, each a sealed Entitas component whose single public field
 * is a List of one listener interface. The Game-prefixed and Sim-prefixed kinds pair each
 * component with the matching listener interface of the same prefix. An entity carrying one of
 * these keeps every subscriber for that event kind in that one list. SimEntity's single-listener
 * add and remove helpers grow the Sim lists in place and can drop the component once its list
 * empties.
 */
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGeneration.Attributes;

/// <summary>
/// The list field starts out null and nothing here creates it, so whoever attaches the component
/// must supply the list. Every class carries DontGenerate(false), the Entitas code-generation
/// attribute that tells its generator not to produce code for the component.
/// </summary>
[DontGenerate(false)] public sealed class GameCardsInPileListenerComponent : IComponent { public List<IGameCardsInPileListener> value; }
[DontGenerate(false)] public sealed class GameChannellingListenerComponent : IComponent { public List<IGameChannellingListener> value; }
[DontGenerate(false)] public sealed class GameCollectedGoldListenerComponent : IComponent { public List<IGameCollectedGoldListener> value; }
[DontGenerate(false)] public sealed class GameCollectedKeysListenerComponent : IComponent { public List<IGameCollectedKeysListener> value; }
[DontGenerate(false)] public sealed class GameDefenseValueListenerComponent : IComponent { public List<IGameDefenseValueListener> value; }
[DontGenerate(false)] public sealed class GameDefenseValueModifierListenerComponent : IComponent { public List<IGameDefenseValueModifierListener> value; }
[DontGenerate(false)] public sealed class GameDungeonRunStatsListenerComponent : IComponent { public List<IGameDungeonRunStatsListener> value; }
[DontGenerate(false)] public sealed class GameEnemiesDefeatedListenerComponent : IComponent { public List<IGameEnemiesDefeatedListener> value; }
[DontGenerate(false)] public sealed class GameFinalAttackValueListenerComponent : IComponent { public List<IGameFinalAttackValueListener> value; }
[DontGenerate(false)] public sealed class GameFinalDefenseValueListenerComponent : IComponent { public List<IGameFinalDefenseValueListener> value; }
[DontGenerate(false)] public sealed class GameFinalSpellTargetListenerComponent : IComponent { public List<IGameFinalSpellTargetListener> value; }
[DontGenerate(false)] public sealed class GameHealthListenerComponent : IComponent { public List<IGameHealthListener> value; }
[DontGenerate(false)] public sealed class GameQuestStateListenerComponent : IComponent { public List<IGameQuestStateListener> value; }
[DontGenerate(false)] public sealed class GameRoomStatsListenerComponent : IComponent { public List<IGameRoomStatsListener> value; }
[DontGenerate(false)] public sealed class GameTeleportCounterListenerComponent : IComponent { public List<IGameTeleportCounterListener> value; }
[DontGenerate(false)] public sealed class GameTurnListenerComponent : IComponent { public List<IGameTurnListener> value; }
/// <summary>
/// The Sim-side listener components from here down are stored and read by SimEntity through
/// SimComponentsLookup indices. There the same List object is kept across replacements, so a
/// reference to value still sees listeners added later.
/// </summary>
[DontGenerate(false)] public sealed class SimActionDataListenerComponent : IComponent { public List<ISimActionDataListener> value; }
[DontGenerate(false)] public sealed class SimAnyRoomClearedListenerComponent : IComponent { public List<ISimAnyRoomClearedListener> value; }
[DontGenerate(false)] public sealed class SimAttackValueListenerComponent : IComponent { public List<ISimAttackValueListener> value; }
[DontGenerate(false)] public sealed class SimAttackValueModifierListenerComponent : IComponent { public List<ISimAttackValueModifierListener> value; }
[DontGenerate(false)] public sealed class SimBoardLocationListenerComponent : IComponent { public List<ISimBoardLocationListener> value; }
[DontGenerate(false)] public sealed class SimCardActiveListenerComponent : IComponent { public List<ISimCardActiveListener> value; }
[DontGenerate(false)] public sealed class SimCardActiveRemovedListenerComponent : IComponent { public List<ISimCardActiveRemovedListener> value; }
/// <summary>
/// Duplicates are not filtered: List&lt;T&gt; keeps every Add, so a subscriber added twice appears
/// twice and needs two removals.
/// </summary>
[DontGenerate(false)] public sealed class SimCardAreaListenerComponent : IComponent { public List<ISimCardAreaListener> value; }
