/*
 * Destroys every entity that carries the Destroyed flag in the game, sim and input contexts,
 * gathering flag changes from all three contexts through one collector each.
 */
using System.Collections.Generic;
using Entitas;

public sealed class DestroyEntitySystem : MultiReactiveSystem<IDestroyableEntity, Contexts>
{
    public DestroyEntitySystem(Contexts contexts) : base(contexts)
    {}

    protected override void Execute(List<IDestroyableEntity> entities)
    {
        foreach (var e in entities)
        {
            e.Destroy();
        }
    }

    protected override bool Filter(IDestroyableEntity entity)
    {
        // Rechecks the flag because an entity collected earlier may have been unflagged before
        // this system ran.
        return entity.isDestroyed;
    }

    protected override ICollector[] GetTrigger(Contexts contexts)
    {
        return new ICollector[] {
            contexts.game.CreateCollector(GameMatcher.Destroyed),
            contexts.sim.CreateCollector(SimMatcher.Destroyed),
            contexts.input.CreateCollector(InputMatcher.Destroyed)
        };
    }
}
