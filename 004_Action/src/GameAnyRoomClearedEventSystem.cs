/*
 * Announces each added or replaced RoomCleared component, with its room, to every listener on
 * every entity in the any-room-cleared listener group.
 */
using Entitas;
using System.Collections.Generic;

public sealed class GameAnyRoomClearedEventSystem : ReactiveSystem<GameEntity> {

    readonly IGroup<GameEntity> _listeners;
    private readonly List<GameEntity> _entityBuffer;
    private readonly List<IGameAnyRoomClearedListener> _listenerBuffer;

    public GameAnyRoomClearedEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listeners = contexts.game.GetGroup(GameMatcher.GameAnyRoomClearedListener);
        _entityBuffer = new List<GameEntity>();
        _listenerBuffer = new List<IGameAnyRoomClearedListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.RoomCleared.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // No per-entity listener is needed, because the receivers come from the group and not from
        // the entity that was cleared.
        return entity.hasRoomCleared;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.roomCleared;
            // The entity buffer is refilled for each cleared entity, so listener entities created
            // by a callback earlier in this pass are included for later ones.
            foreach (var listenerEntity in _listeners.GetEntities(_entityBuffer))
            {
                _listenerBuffer.Clear();
                _listenerBuffer.AddRange(listenerEntity.gameAnyRoomClearedListener.value);

                foreach (var listener in _listenerBuffer)
                {
                    listener.OnAnyRoomCleared(e, listenerComponent.room);
                }
            }
        }
    }
}
