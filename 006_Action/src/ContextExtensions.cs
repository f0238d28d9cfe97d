/*
 * Clones Entitas entities by copying components one at a time into a freshly created entity. It
 * also appends sound triggers to the game context's sound trigger set.
 */
using Entitas;
using System;
using System.Collections.Generic;
using System.Linq;
using DesperateDevs.Utils;

public static class ContextExtensions
{
    /// <summary>
    /// Creates the entity in the given context, so the clone may live in a different context from
    /// the source. indices limits which components are considered, and exceptIndices removes some
    /// of them.
    /// </summary>
    public static TEntity MyCloneEntity<TEntity>(this IContext<TEntity> context, IEntity entity, int[] indices = null,
        ISet<int> exceptIndices = null) where TEntity : class, IEntity
    {
        var newEntity = context.CreateEntity();
        CopyTo(entity, newEntity, indices, exceptIndices);
        return newEntity;
    }

    public static GameEntity MyCloneEntity(this GameContext context, IEntity entity, int[] indices = null,
        ISet<int> exceptIndices = null) => MyCloneEntity<GameEntity>(context, entity, indices, exceptIndices);

    public static IGameOrSimEntity MyCloneEntity(this IGameOrSimContext context, IEntity entity, int[] indices = null,
        ISet<int> exceptIndices = null)
    {
        var newEntity = context._CreateEntity();
        CopyTo(entity, newEntity, indices, exceptIndices);
        return newEntity;
    }

    private static void CopyTo(IEntity entity, IEntity target, int[] indices, ISet<int> exceptIndices)
    {
        // With indices null, every component on the source is visited. Only indices the source has
        // and the target lacks are copied: indices {1,3} with exceptIndices {3}, on a source
        // holding both, copies index 1 only.
        var componentIndices = indices != null ? indices : entity.GetComponentIndices();
        foreach (var index in componentIndices)
            if (entity.HasComponent(index) && !target.HasComponent(index)
                                           && (exceptIndices == null || !exceptIndices.Contains(index)))
            {
                var component = entity.GetComponent(index);
                var newComponent = target.CreateComponent(index, component.GetType());
                component.CopyPublicMemberValues(newComponent);
                target.AddComponent(index, newComponent);
            }
    }

    public static void AppendSoundTrigger(this IGameOrSimContext context, SoundTrigger st)
    {
        // Only a GameContext records sounds, so any other context does nothing. Appending into a
        // new set means equal triggers are kept once.
        if (context is GameContext gameContext)
        {
            if (!gameContext.hasSoundTrigger)
            {
                gameContext.SetSoundTrigger(new HashSet<SoundTrigger> { st });
            }
            else
            {
                gameContext.ReplaceSoundTrigger(gameContext.soundTrigger.triggers.Append(st).ToHashSet());
            }
        }
    }
}
