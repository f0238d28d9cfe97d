/*
 * Passes the modifier of each added or replaced AttackValueModifier to the listeners stored on
 * that entity.
 */
using Entitas;
using System.Collections.Generic;

public sealed class GameAttackValueModifierEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<IGameAttackValueModifierListener> _listenerBuffer;

    public GameAttackValueModifierEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<IGameAttackValueModifierListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        // Replacing the modifier, even with an equal value, still triggers, because Entitas treats
        // a replace as an add for this collector.
        return context.CreateCollector(GameMatcher.AttackValueModifier.Added());
    }

    protected override bool Filter(GameEntity entity) {
        return entity.hasAttackValueModifier && entity.hasGameAttackValueModifierListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.attackValueModifier;
            _listenerBuffer.Clear();
            // Listeners are iterated from a copy, so one may unsubscribe during its own callback
            // without breaking the loop.
            _listenerBuffer.AddRange(e.gameAttackValueModifierListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnAttackValueModifier(e, listenerComponent.modifier);
            }
        }
    }
}
