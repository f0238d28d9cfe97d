/*
 * Sends each added or replaced AttackValue to the attack-value listeners on the same entity, along
 * with its value, attack type and quick and slow attack fields.
 */
using Entitas;
using System.Collections.Generic;

public sealed class GameAttackValueEventSystem : ReactiveSystem<GameEntity> {

    private readonly List<IGameAttackValueListener> _listenerBuffer;

    public GameAttackValueEventSystem(Contexts contexts) : base(contexts.game)
    {
        _listenerBuffer = new List<IGameAttackValueListener>();
    }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.AttackValue.Added());
    }

    protected override bool Filter(GameEntity entity) {
        // Entities that have no listener at Execute time are dropped, even if their attack value
        // changed.
        return entity.hasAttackValue && entity.hasGameAttackValueListener;
    }

    protected override void Execute(List<GameEntity> entities) {
        foreach (GameEntity e in entities)
        {
            var listenerComponent = e.attackValue;
            _listenerBuffer.Clear();
            // The copy keeps callbacks that add or remove listeners from disturbing this loop.
            _listenerBuffer.AddRange(e.gameAttackValueListener.value);

            foreach (var listener in _listenerBuffer)
            {
                listener.OnAttackValue(e, listenerComponent.value, listenerComponent.attackType, listenerComponent.quickAttack, listenerComponent.slowAttack);
            }
        }
    }
}
