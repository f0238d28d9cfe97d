/*
 * Reports each added or replaced BoardLocation to the entity's own board-location listeners,
 * passing only the location.
 */
using Entitas;
using System.Collections.Generic;

public sealed class GameBoardLocationEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<IGameBoardLocationListener> _listenerBuffer;

    public GameBoardLocationEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<IGameBoardLocationListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.BoardLocation.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // Both the component and a listener must still be present when Execute runs; otherwise the
        // entity is skipped.
        return entity.hasBoardLocation && entity.hasGameBoardLocationListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.boardLocation;
            _listenerBuffer.Clear();
            // The shared buffer is cleared for each entity, so listeners from a previous entity
            // are never called again.
            _listenerBuffer.AddRange(e.gameBoardLocationListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnBoardLocation(e, listenerComponent.location);
            }
        }
    }
}
