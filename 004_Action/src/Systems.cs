// ReSharper disable RedundantUsingDirective
// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable CheckNamespace
// ReSharper disable RedundantNameQualifier
// ReSharper disable LambdaExpressionMustBeStatic

using System.Collections.Generic;
using Entitas;

/// <summary>
/// Reactive systems that tell listener objects when watched components on an entity change. All but
/// the last watch the sim context, and the last watches the game context. Each system's collector
/// records entities when its component is added or, for one system, removed. At run time each
/// system keeps only the entities that still match and also carry the matching listener component.
/// For each such entity it copies the listener list into a reused buffer and calls every listener
/// with the entity and the component's fields.
/// </summary>
public sealed class SimBoardLocationEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Holds a snapshot of one entity's listeners at a time. It is reused across every entity and
    /// every Execute call, so dispatching allocates no new list.
    /// </summary>
    private readonly List<ISimBoardLocationListener> _listenerBuffer;

    public SimBoardLocationEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimBoardLocationListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        // The collector fires on the group's Added event, which Entitas raises both when
        // BoardLocation is first added and when it is replaced. A moved entity is therefore
        // reported each time its location is set, not only once.
        return context.CreateCollector(SimMatcher.BoardLocation.Added());
    }

    protected override bool Filter(SimEntity entity) {
        // Filter runs when the system executes, not when the entity was collected. An entity that
        // lost its location since then, or never had a listener component, is dropped here without
        // any callback.
        return entity.hasBoardLocation && entity.hasSimBoardLocationListener;
    }

    /// <summary>
    /// The ReactiveSystem base only calls this with the entities that passed Filter, and only when
    /// there is at least one. The list is never empty here.
    /// </summary>
    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.boardLocation;
            // The buffer still holds the previous entity's listeners, so without this clear they
            // would be called again for this entity.
            _listenerBuffer.Clear();
            // Iterating a copy lets a listener add or remove listeners on this entity during its
            // callback without changing the list being walked. A listener added mid-dispatch is
            // first called on the next change.
            _listenerBuffer.AddRange(e.simBoardLocationListener.value);

            foreach (var listener in _listenerBuffer) {
                // With two registered listeners, each is called once, in list order, with the same
                // entity and location.
                listener.OnBoardLocation(e, component.location);
            }
        }
    }
}
public sealed class SimCardActiveEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Same reuse rule as in the other systems: one list per system instance, cleared per entity.
    /// </summary>
    private readonly List<ISimCardActiveListener> _listenerBuffer;

    public SimCardActiveEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimCardActiveListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        // Catches both the first add and each replace of CardActive. Removal is handled by the
        // separate removed-event system.
        return context.CreateCollector(SimMatcher.CardActive.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasCardActive && entity.hasSimCardActiveListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            // The component is read once before the loop, so every listener in this dispatch
            // receives its value from the same component reference.
            var component = e.cardActive;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simCardActiveListener.value);

            foreach (var listener in _listenerBuffer) {
                listener.OnCardActive(e, component.includingWiggle);
            }
        }
    }
}
/// <summary>
/// Sends removal notices for CardActive, the counterpart of the added-event system above, with its
/// own listener type and listener component.
/// </summary>
public sealed class SimCardActiveRemovedEventSystem : ReactiveSystem<SimEntity> {
    private readonly List<ISimCardActiveRemovedListener> _listenerBuffer;

    public SimCardActiveRemovedEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimCardActiveRemovedListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        // Removed() collects the entity when CardActive leaves it, and also on replace, since
        // Entitas signals a replace to the group as a remove followed by an add.
        return context.CreateCollector(SimMatcher.CardActive.Removed());
    }

    protected override bool Filter(SimEntity entity) {
        // The negated check means the entity must still lack CardActive when this runs. If
        // CardActive is removed and then added again before execution, this system skips the
        // entity and only the added-event system reports it.
        return !entity.hasCardActive && entity.hasSimCardActiveRemovedListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simCardActiveRemovedListener.value);

            foreach (var listener in _listenerBuffer) {
                // No component remains to read, so listeners get only the entity.
                listener.OnCardActiveRemoved(e);
            }
        }
    }
}
public sealed class SimCardAreaEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Buffer for card-area listeners, reused the same way as in the other systems.
    /// </summary>
    private readonly List<ISimCardAreaListener> _listenerBuffer;

    public SimCardAreaEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimCardAreaListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.CardArea.Added());
    }

    protected override bool Filter(SimEntity entity) {
        // An entity whose CardArea was removed after collection fails this check and is not
        // reported.
        return entity.hasCardArea && entity.hasSimCardAreaListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.cardArea;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simCardAreaListener.value);

            foreach (var listener in _listenerBuffer) {
                // Every listener in this entity's snapshot receives the same Area value read
                // above.
                listener.OnCardArea(e, component.Area);
            }
        }
    }
}
public sealed class SimCardsInPileEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Reused buffer for the pile listeners of one entity at a time.
    /// </summary>
    private readonly List<ISimCardsInPileListener> _listenerBuffer;

    public SimCardsInPileEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimCardsInPileListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        // Fires when CardsInPile is added or replaced, so a new pile contents set is reported each
        // time the component is set.
        return context.CreateCollector(SimMatcher.CardsInPile.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasCardsInPile && entity.hasSimCardsInPileListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.cardsInPile;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simCardsInPileListener.value);

            foreach (var listener in _listenerBuffer) {
                // CardEntityIDs is handed over exactly as the component holds it. This system
                // builds nothing from it.
                listener.OnCardsInPile(e, component.CardEntityIDs);
            }
        }
    }
}
public sealed class SimChannellingEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for channelling listeners.
    /// </summary>
    private readonly List<ISimChannellingListener> _listenerBuffer;

    public SimChannellingEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimChannellingListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.Channelling.Added());
    }

    protected override bool Filter(SimEntity entity) {
        // Both the component and a listener component must be present at execution time.
        return entity.hasChannelling && entity.hasSimChannellingListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.channelling;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simChannellingListener.value);

            foreach (var listener in _listenerBuffer) {
                // Listeners get the component's single value field unchanged.
                listener.OnChannelling(e, component.value);
            }
        }
    }
}
public sealed class SimCollectedGoldEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for collected-gold listeners.
    /// </summary>
    private readonly List<ISimCollectedGoldListener> _listenerBuffer;

    public SimCollectedGoldEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimCollectedGoldListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.CollectedGold.Added());
    }

    protected override bool Filter(SimEntity entity) {
        // An entity holding the gold component but no listener component is collected and then
        // discarded here.
        return entity.hasCollectedGold && entity.hasSimCollectedGoldListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.collectedGold;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simCollectedGoldListener.value);

            foreach (var listener in _listenerBuffer) {
                // The value read from the component is passed through unchanged.
                listener.OnCollectedGold(e, component.value);
            }
        }
    }
}
public sealed class SimCollectedKeysEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for collected-keys listeners.
    /// </summary>
    private readonly List<ISimCollectedKeysListener> _listenerBuffer;

    public SimCollectedKeysEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimCollectedKeysListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.CollectedKeys.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasCollectedKeys && entity.hasSimCollectedKeysListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.collectedKeys;
            _listenerBuffer.Clear();
            // The copy keeps this loop valid if a listener unregisters itself from the entity's
            // list while it is being called.
            _listenerBuffer.AddRange(e.simCollectedKeysListener.value);

            foreach (var listener in _listenerBuffer) {
                listener.OnCollectedKeys(e, component.value);
            }
        }
    }
}
public sealed class SimDefenseValueEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for defense-value listeners.
    /// </summary>
    private readonly List<ISimDefenseValueListener> _listenerBuffer;

    public SimDefenseValueEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimDefenseValueListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        // Fires when DefenseValue is added or replaced.
        return context.CreateCollector(SimMatcher.DefenseValue.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasDefenseValue && entity.hasSimDefenseValueListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.defenseValue;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simDefenseValueListener.value);

            foreach (var listener in _listenerBuffer) {
                listener.OnDefenseValue(e, component.value);
            }
        }
    }
}
public sealed class SimDefenseValueModifierEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for defense-modifier listeners.
    /// </summary>
    private readonly List<ISimDefenseValueModifierListener> _listenerBuffer;

    public SimDefenseValueModifierEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimDefenseValueModifierListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.DefenseValueModifier.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasDefenseValueModifier && entity.hasSimDefenseValueModifierListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.defenseValueModifier;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simDefenseValueModifierListener.value);

            foreach (var listener in _listenerBuffer) {
                // The component's modifier field is the only value sent.
                listener.OnDefenseValueModifier(e, component.modifier);
            }
        }
    }
}
/// <summary>
/// Reports the Destroyed flag. Because the flag carries no data, the check below uses isDestroyed
/// instead of a has-component test.
/// </summary>
public sealed class SimDestroyedEventSystem : ReactiveSystem<SimEntity> {
    private readonly List<ISimDestroyedListener> _listenerBuffer;

    public SimDestroyedEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimDestroyedListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.Destroyed.Added());
    }

    protected override bool Filter(SimEntity entity) {
        // The flag must still be set when the system runs. If it was cleared after collection, no
        // listener hears of it.
        return entity.isDestroyed && entity.hasSimDestroyedListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simDestroyedListener.value);

            foreach (var listener in _listenerBuffer) {
                // Only the entity is passed, since a flag component has no fields.
                listener.OnDestroyed(e);
            }
        }
    }
}
public sealed class SimDungeonRunStatsEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for run-stats listeners.
    /// </summary>
    private readonly List<ISimDungeonRunStatsListener> _listenerBuffer;

    public SimDungeonRunStatsEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimDungeonRunStatsListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.DungeonRunStats.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasDungeonRunStats && entity.hasSimDungeonRunStatsListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.dungeonRunStats;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simDungeonRunStatsListener.value);

            foreach (var listener in _listenerBuffer) {
                // The stats value is read from the component once per entity, above the loop.
                listener.OnDungeonRunStats(e, component.value);
            }
        }
    }
}
public sealed class SimEnemiesDefeatedEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for enemies-defeated listeners.
    /// </summary>
    private readonly List<ISimEnemiesDefeatedListener> _listenerBuffer;

    public SimEnemiesDefeatedEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimEnemiesDefeatedListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.EnemiesDefeated.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasEnemiesDefeated && entity.hasSimEnemiesDefeatedListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.enemiesDefeated;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simEnemiesDefeatedListener.value);

            foreach (var listener in _listenerBuffer) {
                // Passes the component's enemies field unchanged to each listener.
                listener.OnEnemiesDefeated(e, component.enemies);
            }
        }
    }
}
public sealed class SimFinalAttackValueEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for final-attack listeners.
    /// </summary>
    private readonly List<ISimFinalAttackValueListener> _listenerBuffer;

    public SimFinalAttackValueEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimFinalAttackValueListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.FinalAttackValue.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasFinalAttackValue && entity.hasSimFinalAttackValueListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.finalAttackValue;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simFinalAttackValueListener.value);

            foreach (var listener in _listenerBuffer) {
                // Four fields are unpacked from the one component read above, in the order value,
                // attack type, quick flag, slow flag. A listener's parameters must follow this
                // order.
                listener.OnFinalAttackValue(e, component.value, component.attackType, component.quickAttack, component.slowAttack);
            }
        }
    }
}
public sealed class SimFinalDefenseValueEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for final-defense listeners.
    /// </summary>
    private readonly List<ISimFinalDefenseValueListener> _listenerBuffer;

    public SimFinalDefenseValueEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimFinalDefenseValueListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.FinalDefenseValue.Added());
    }

    protected override bool Filter(SimEntity entity) {
        // This system watches the final defense value, separate from the DefenseValue system
        // above. The two components are collected independently.
        return entity.hasFinalDefenseValue && entity.hasSimFinalDefenseValueListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.finalDefenseValue;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simFinalDefenseValueListener.value);

            foreach (var listener in _listenerBuffer) {
                listener.OnFinalDefenseValue(e, component.value);
            }
        }
    }
}
public sealed class SimFinalSpellTargetEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for spell-target listeners.
    /// </summary>
    private readonly List<ISimFinalSpellTargetListener> _listenerBuffer;

    public SimFinalSpellTargetEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimFinalSpellTargetListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.FinalSpellTarget.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasFinalSpellTarget && entity.hasSimFinalSpellTargetListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.finalSpellTarget;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simFinalSpellTargetListener.value);

            foreach (var listener in _listenerBuffer) {
                // The spell target and both cast flags come from the same component read, so they
                // always belong to one consistent assignment.
                listener.OnFinalSpellTarget(e, component.spellTarget, component.quickCast, component.slowCast);
            }
        }
    }
}
public sealed class SimHealthEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for health listeners.
    /// </summary>
    private readonly List<ISimHealthListener> _listenerBuffer;

    public SimHealthEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimHealthListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.Health.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasHealth && entity.hasSimHealthListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.health;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simHealthListener.value);

            foreach (var listener in _listenerBuffer) {
                // The current and maximum health are sent together, so a listener can scale one
                // against the other without reading the entity. For example, value 3 and max 10
                // arrive in the same call.
                listener.OnHealth(e, component.value, component.max);
            }
        }
    }
}
public sealed class SimQuestStateEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for quest-state listeners.
    /// </summary>
    private readonly List<ISimQuestStateListener> _listenerBuffer;

    public SimQuestStateEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimQuestStateListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.QuestState.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasQuestState && entity.hasSimQuestStateListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.questState;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simQuestStateListener.value);

            foreach (var listener in _listenerBuffer) {
                // The completed and failed quest fields are both sent from the one component read
                // per entity.
                listener.OnQuestState(e, component.completedQuests, component.failedQuests);
            }
        }
    }
}
public sealed class SimRoomStatsEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for room-stats listeners.
    /// </summary>
    private readonly List<ISimRoomStatsListener> _listenerBuffer;

    public SimRoomStatsEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimRoomStatsListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.RoomStats.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasRoomStats && entity.hasSimRoomStatsListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.roomStats;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simRoomStatsListener.value);

            foreach (var listener in _listenerBuffer) {
                // The three counts go out in the order props, dungeon, hero, matching the
                // component's fields read above.
                listener.OnRoomStats(e, component.numProps, component.numDungeon, component.numHero);
            }
        }
    }
}
public sealed class SimTeleportCounterEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for teleport-counter listeners.
    /// </summary>
    private readonly List<ISimTeleportCounterListener> _listenerBuffer;

    public SimTeleportCounterEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimTeleportCounterListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        // Fires on every add or replace of TeleportCounter, so each new count is reported.
        return context.CreateCollector(SimMatcher.TeleportCounter.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasTeleportCounter && entity.hasSimTeleportCounterListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.teleportCounter;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simTeleportCounterListener.value);

            foreach (var listener in _listenerBuffer) {
                listener.OnTeleportCounter(e, component.value);
            }
        }
    }
}
public sealed class SimTurnEventSystem : ReactiveSystem<SimEntity> {
    /// <summary>
    /// Snapshot buffer for turn listeners.
    /// </summary>
    private readonly List<ISimTurnListener> _listenerBuffer;

    public SimTurnEventSystem(Contexts contexts) : base(contexts.sim) {
        _listenerBuffer = new List<ISimTurnListener>();
    }

    protected override ICollector<SimEntity> GetTrigger(IContext<SimEntity> context) {
        return context.CreateCollector(SimMatcher.Turn.Added());
    }

    protected override bool Filter(SimEntity entity) {
        return entity.hasTurn && entity.hasSimTurnListener;
    }

    protected override void Execute(List<SimEntity> entities) {
        foreach (var e in entities) {
            var component = e.turn;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.simTurnListener.value);

            foreach (var listener in _listenerBuffer) {
                // Listeners receive the turn field of the Turn component read once above the loop.
                listener.OnTurn(e, component.turn);
            }
        }
    }
}
/// <summary>
/// Unlike the systems above, this one is built on the game context, so it uses game entities,
/// GameMatcher and contexts.game.
/// </summary>
public sealed class SoundTriggerEventSystem : ReactiveSystem<GameEntity> {
    private readonly List<ISoundTriggerListener> _listenerBuffer;

    public SoundTriggerEventSystem(Contexts contexts) : base(contexts.game) {
        _listenerBuffer = new List<ISoundTriggerListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        // Fires when SoundTrigger is added to or replaced on a game entity.
        return context.CreateCollector(GameMatcher.SoundTrigger.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // A game entity needs both the trigger and a listener component when the system runs.
        // Otherwise its sound triggers reach no listener.
        return entity.hasSoundTrigger && entity.hasSoundTriggerListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (var e in entities) {
            var component = e.soundTrigger;
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.soundTriggerListener.value);

            foreach (var listener in _listenerBuffer) {
                // The triggers field is passed unchanged to each listener in the snapshot, in list
                // order.
                listener.OnSoundTrigger(e, component.triggers);
            }
        }
    }
}
