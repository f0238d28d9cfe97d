/*
 * Passes the triggers of each added or replaced AnimationTrigger to the listeners attached to the
 * same entity.
 */
using Entitas;
using System.Collections.Generic;

public sealed class AnimationTriggerEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<IAnimationTriggerListener> _listenerBuffer;

    public AnimationTriggerEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<IAnimationTriggerListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.AnimationTrigger.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // Entities collected earlier may have lost the trigger or never had a listener by Execute
        // time; both cases are skipped.
        return entity.hasAnimationTrigger && entity.hasAnimationTriggerListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.animationTrigger;
            // Reusing one buffer avoids an allocation per entity, and the copy leaves callbacks
            // free to edit the entity's own listener list.
            _listenerBuffer.Clear();
            _listenerBuffer.AddRange(e.animationTriggerListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnAnimationTrigger(e, listenerComponent.triggers);
            }
        }
    }
}
