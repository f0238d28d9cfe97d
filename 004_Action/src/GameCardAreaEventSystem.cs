/*
 * Forwards the Area of each added or replaced CardArea component to the card-area listeners held
 * by the same entity.
 */
using Entitas;
using System.Collections.Generic;

public sealed class GameCardAreaEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<IGameCardAreaListener> _listenerBuffer;

    public GameCardAreaEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<IGameCardAreaListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.CardArea.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // Collected entities that have lost CardArea or have no listener by Execute time are
        // ignored.
        return entity.hasCardArea && entity.hasGameCardAreaListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.cardArea;
            _listenerBuffer.Clear();
            // Iterating a copy lets a listener remove itself without breaking the loop.
            _listenerBuffer.AddRange(e.gameCardAreaListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnCardArea(e, listenerComponent.Area);
            }
        }
    }
}
