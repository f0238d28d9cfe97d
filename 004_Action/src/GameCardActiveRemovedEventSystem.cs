/*
 * Calls an entity's removal listeners after its CardActive component is removed, passing only the
 * entity.
 */
using Entitas;
using System.Collections.Generic;

public sealed class GameCardActiveRemovedEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<IGameCardActiveRemovedListener> _listenerBuffer;

    public GameCardActiveRemovedEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<IGameCardActiveRemovedListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        // Pairs with the added-event system for CardActive, and each of the two calls only its own
        // listener type.
        return context.CreateCollector(GameMatcher.CardActive.Removed());
    }

    protected override bool Filter(GameEntity entity) {
        // Skips entities whose CardActive came back before Execute, so a remove followed by an add
        // reports nothing here.
        return !entity.hasCardActive && entity.hasGameCardActiveRemovedListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.gameCardActiveRemovedListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnCardActiveRemoved(e);
            }
        }
    }
}
