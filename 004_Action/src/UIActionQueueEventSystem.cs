/*
 * Reacts when a game entity gains a UIActionQueue component, handing that entity and its queue to
 * every listener stored on it, for entities that also carry listeners.
 */
using Entitas;
using System.Collections.Generic;

public sealed class UIActionQueueEventSystem : ReactiveSystem<GameEntity>
{
private readonly List<IUIActionQueueListener> _listenerBuffer;

public UIActionQueueEventSystem(Contexts contexts)
: base(contexts.game)
{
_listenerBuffer = new List<IUIActionQueueListener>();
}

protected override ICollector<GameEntity> GetTrigger(
IContext<GameEntity> context
)
{
return context.CreateCollector(GameMatcher.UIActionQueue.Added());
}

protected override bool Filter(GameEntity entity)
{
return entity.hasUIActionQueue && entity.hasUIActionQueueListener;
}

protected override void Execute(List<GameEntity> entities)
{
foreach (var e in entities)
{
var component = e.uIActionQueue;
_listenerBuffer.Clear();
// Copying into the buffer first lets a listener change the entity's listener list without breaking
// this loop.
_listenerBuffer.AddRange(e.uIActionQueueListener.value);
foreach (var listener in _listenerBuffer)
{
listener.OnUIActionQueue(e, component.queue);
}
}
}
}
