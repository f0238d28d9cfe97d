/*
 * Reports each added or replaced Channelling component's value to the channelling listeners on the
 * same entity.
 */
using Entitas;
using System.Collections.Generic;

public sealed class GameChannellingEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<IGameChannellingListener> _listenerBuffer;

    public GameChannellingEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<IGameChannellingListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        // Only additions and replacements trigger; a removed Channelling component produces no
        // call here.
        return context.CreateCollector(GameMatcher.Channelling.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasChannelling && entity.hasGameChannellingListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.channelling;
            _listenerBuffer.Clear();
            // A copy of the listeners is walked, so a callback that changes the list cannot
            // disturb the iteration.
            _listenerBuffer.AddRange(e.gameChannellingListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnChannelling(e, listenerComponent.value);
            }
        }
    }
}
