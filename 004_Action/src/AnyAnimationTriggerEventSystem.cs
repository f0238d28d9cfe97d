/*
 * Broadcasts every added or replaced AnimationTrigger to all entities holding an
 * any-animation-trigger listener, not only to the entity that changed.
 */
using Entitas;
using System.Collections.Generic;

public sealed class AnyAnimationTriggerEventSystem : ReactiveSystem<GameEntity> {

    readonly IGroup<GameEntity> _listeners;
    private readonly List<GameEntity> _entityBuffer;
    private readonly List<IAnyAnimationTriggerListener> _listenerBuffer;

    public AnyAnimationTriggerEventSystem(Contexts contexts) : base(contexts.game)
    {
        // The context keeps this group up to date, so listener entities created later are picked
        // up on the next Execute.
        _listeners = contexts.game.GetGroup(GameMatcher.AnyAnimationTriggerListener);
        _entityBuffer = new List<GameEntity>();
        _listenerBuffer = new List<IAnyAnimationTriggerListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.AnimationTrigger.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasAnimationTrigger;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.animationTrigger;
            // GetEntities refills the reused buffer with the group's current members; with 2
            // triggered entities and 3 listener entities of 2 listeners each, 12 callbacks run.
            foreach (var listenerEntity in _listeners.GetEntities(_entityBuffer))
            {
                _listenerBuffer.Clear();
                _listenerBuffer.AddRange(listenerEntity.anyAnimationTriggerListener.value);

                foreach (var listener in _listenerBuffer)
                {
                    listener.OnAnyAnimationTrigger(e, listenerComponent.triggers);
                }
            }
        }
    }
}
