/*
 * Passes the CardEntityIDs of each added or replaced CardsInPile component to the listeners stored
 * on that entity.
 */
using Entitas;
using System.Collections.Generic;

public sealed class GameCardsInPileEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<IGameCardsInPileListener> _listenerBuffer;

    public GameCardsInPileEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<IGameCardsInPileListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.CardsInPile.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // An entity is notified only while it still has both the pile component and a listener.
        return entity.hasCardsInPile && entity.hasGameCardsInPileListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.cardsInPile;
            _listenerBuffer.Clear();
            // The listener list is copied into the reused buffer, so callbacks may subscribe or
            // unsubscribe during this loop.
            _listenerBuffer.AddRange(e.gameCardsInPileListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnCardsInPile(e, listenerComponent.CardEntityIDs);
            }
        }
    }
}
