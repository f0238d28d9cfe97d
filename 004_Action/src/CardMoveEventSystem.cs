/*
 * Hands the Start, End, Inter, Name and StartTick fields of each added or replaced CardMove to the
 * card-move listeners on the same entity.
 */
using Entitas;
using System.Collections.Generic;

public sealed class CardMoveEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<ICardMoveListener> _listenerBuffer;

    public CardMoveEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<ICardMoveListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.CardMove.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // Both components must be present when Execute runs, so a move removed again in the same
        // frame is not reported.
        return entity.hasCardMove && entity.hasCardMoveListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.cardMove;
            _listenerBuffer.Clear();
            // Copying lets a listener detach itself mid-callback without altering the list being
            // walked.
            _listenerBuffer.AddRange(e.cardMoveListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnCardMove(e, listenerComponent.Start, listenerComponent.End, listenerComponent.Inter, listenerComponent.Name, listenerComponent.StartTick);
            }
        }
    }
}
