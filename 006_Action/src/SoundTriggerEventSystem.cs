/*
 * Reacts to entities that gain a SoundTrigger component and passes its triggers to each listener
 * stored on the same entity. Filter skips entities that have since lost the trigger or have no
 * listener component. Execute reuses one buffer for every entity.
 */
using Entitas;

/// <summary>
/// 音效触发器 EventSystem
/// 当 Entity 获得 SoundTriggerComponent 时触发，通知所有带 SoundTriggerListenerComponent 的监听者
/// 职责：遍历 listener 列表并调用回调
/// </summary>
public sealed class SoundTriggerEventSystem : ReactiveSystem<GameEntity>
{
    // 复用缓冲列表
    private readonly System.Collections.Generic.List<ISoundTriggerListener> _listenerBuffer
        = new System.Collections.Generic.List<ISoundTriggerListener>();

    public SoundTriggerEventSystem(Contexts contexts) : base(contexts.game) { }

    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context)
        => context.CreateCollector(GameMatcher.SoundTrigger.Added());

    protected override bool Filter(GameEntity entity)
        => entity.hasSoundTrigger && entity.hasSoundTriggerListener;

    protected override void Execute(System.Collections.Generic.List<GameEntity> entities)
    {
        foreach (GameEntity entity in entities)
        {
            SoundTriggerComponent comp = entity.soundTrigger;

            _listenerBuffer.Clear();
            // Cleared per entity and then filled with a copy of the listener list, so callbacks
            // that add or remove listeners don't disturb this loop.
            _listenerBuffer.AddRange(entity.soundTriggerListener.value);

            foreach (ISoundTriggerListener listener in _listenerBuffer)
            {
                listener.OnSoundTrigger(entity, comp.triggers);
            }
        }
    }
}
