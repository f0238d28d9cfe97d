/*
 * Reacts to entities that gain a UIActionQueue component and hands its queue to each listener on
 * the same entity. It works like the sound trigger event system: Filter checks both components are
 * still present, then listeners run from a reused snapshot buffer.
 */
using Entitas;

public sealed class UIActionQueueEventSystem : ReactiveSystem<GameEntity>
{
    private readonly System.Collections.Generic.List<IUIActionQueueListener> _listenerBuffer
        = new System.Collections.Generic.List<IUIActionQueueListener>();

    public UIActionQueueEventSystem(Contexts contexts) : base(contexts.game) { }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
        => context.CreateCollector(GameMatcher.UIActionQueue.Added());

    protected override bool Filter(GameEntity entity)
        => entity.hasUIActionQueue && entity.hasUIActionQueueListener;

    protected override void Execute(System.Collections.Generic.List<GameEntity> entities)
    {
        foreach (GameEntity entity in entities)
        {
            UIActionQueueComponent comp = entity.uIActionQueue;

            _listenerBuffer.Clear();
            // Copying first lets a listener change the original list during its callback without
            // affecting this iteration.
            _listenerBuffer.AddRange(entity.uIActionQueueListener.value);

            foreach (IUIActionQueueListener listener in _listenerBuffer)
            {
                listener.OnUIActionQueue(entity, comp.queue);
            }
        }
    }
}
