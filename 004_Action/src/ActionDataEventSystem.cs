/*
 * Notifies an entity's own action-data listeners whenever an ActionData component is added to it
 * or replaced, handing them every field of that component.
 */
using Entitas;
using System.Collections.Generic;

public sealed class ActionDataEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<IGameActionDataListener> _listenerBuffer;

    public ActionDataEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<IGameActionDataListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        // Entitas counts a replace as an add for this collector, so setting ActionData again with
        // the same values still notifies.
        return context.CreateCollector(GameMatcher.ActionData.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasActionData && entity.hasGameActionDataListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.actionData;
            // The listener list is copied first, so a listener that unsubscribes during its
            // callback does not change the list being iterated.
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.gameActionDataListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnActionData(e, listenerComponent.Data, listenerComponent.Context, listenerComponent.RequestedQueue, listenerComponent.AddAsParallel);
            }
        }
    }
}
