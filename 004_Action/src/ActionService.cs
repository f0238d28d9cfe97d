/*
 * Creates entities that carry an action payload and the queue it asks for, reports on pending or
 * running actions by scanning entities with ActionExecutor or ActionData components, and builds
 * staggered parallel actions.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Entitas;

// Helpers to queue actions and to query the state of executing actions
public static class ActionService
{
    public static GameEntity AddAction(this GameContext gameContext, IGameOrSimContext gameOrSimContext, IActionData data, ActionQueueName queue = ActionQueueName.Game, bool addAsParallel = false)
    {
        GameEntity entity = gameContext.CreateEntity();
        // Unlike the overload below, this one creates the entity in the game context directly and
        // needs no cast.
        entity.AddActionData(data, gameOrSimContext, queue, addAsParallel);
        return entity;
    }

    public static IGameOrSimEntity AddAction(IGameOrSimContext gameOrSimContext, IActionData data, ActionQueueName queue = ActionQueueName.Game, bool addAsParallel = false)
    {
        var e = gameOrSimContext._CreateEntity();
        ((IActionDataEntity)e).AddActionData(data, gameOrSimContext, queue, addAsParallel);
        return e;
    }

    public static bool AreActionsExecuting(this GameContext context)
    {
        // Either component counts, so an action that has data but no executor yet is still
        // reported as executing.
        return context.GetGroup(GameMatcher.AnyOf(GameMatcher.ActionExecutor, GameMatcher.ActionData)).count > 0;
    }

    public static int GetNumParallelStreams(GameContext context)
    {
        // Adds up the parallel stream counts of all executors; with no executors the sum is 0.
        return context.GetGroup(GameMatcher.ActionExecutor)
            .AsEnumerable()
            .Sum(e => e.actionExecutor.Executor.NumCurrentParallelStreams);
    }

    public static bool AreQueueActionsExecuting(GameContext context, ActionQueueName queue = ActionQueueName.Game)
    {
        return context.GetGroup(GameMatcher.AnyOf(GameMatcher.ActionExecutor, GameMatcher.ActionData))
            .AsEnumerable()
            .Any(a => a.hasActionData && a.actionData.RequestedQueue == queue);
    }

    // Runs all actions in parallel, each one delayed by its index times the stagger ticks
    public static IActionData CreateStaggeredParallelAction(IEnumerable<IActionData> actions, int staggerTicks)
    {
        // Action i waits staggerTicks * i first; with staggerTicks 3 and three actions the delays
        // are 0, 3 and 6 ticks.
        return new ParallelAction(actions.Select<IActionData, IActionData>((da, i) =>
            new SequenceAction(new IActionData[] { new DelayAction(staggerTicks * i, null), da })));
    }
}
