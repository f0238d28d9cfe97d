/*
 * Notifies an entity's card-active listeners when CardActive is added or replaced, forwarding its
 * includingWiggle flag.
 */
using Entitas;
using System.Collections.Generic;

public sealed class GameCardActiveEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<IGameCardActiveListener> _listenerBuffer;

    public GameCardActiveEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<IGameCardActiveListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.CardActive.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // If CardActive was removed again before Execute, this check fails, so no stale activation
        // is reported.
        return entity.hasCardActive && entity.hasGameCardActiveListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.cardActive;
            _listenerBuffer.Clear();
            // The list is copied first, so listeners may detach during notification without
            // affecting this loop or the entity's list.
            _listenerBuffer.AddRange(e.gameCardActiveListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnCardActive(e, listenerComponent.includingWiggle);
            }
        }
    }
}
