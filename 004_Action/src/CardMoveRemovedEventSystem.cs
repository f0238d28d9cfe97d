/*
 * Tells an entity's removal listeners when its CardMove component is taken away; only the entity
 * is passed, since the component data is gone.
 */
using Entitas;
using System.Collections.Generic;

public sealed class CardMoveRemovedEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<ICardMoveRemovedListener> _listenerBuffer;

    public CardMoveRemovedEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<ICardMoveRemovedListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.CardMove.Removed());
    }

    protected override bool Filter(GameEntity entity) {
        // A CardMove re-added before Execute makes hasCardMove true again, and the entity is then
        // skipped.
        return !entity.hasCardMove && entity.hasCardMoveRemovedListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            _listenerBuffer.Clear();
            // Copied so a listener can unsubscribe inside its callback.
            _listenerBuffer.AddRange(e.cardMoveRemovedListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnCardMoveRemoved(e);
            }
        }
    }
}
