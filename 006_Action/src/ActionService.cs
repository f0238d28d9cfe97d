/*
 * Helpers for the action system: AddAction puts action data on a new entity for a chosen queue,
 * three queries read matcher groups to report running or pending actions, and a builder staggers
 * actions inside one parallel action.
 */
using System.Collections.Generic;
using System.Linq;
using Action;

public static class ActionService
{
    /// <summary>
    /// Casts the new entity to IActionDataEntity so it can carry the data, context, queue and
    /// parallel flag.
    /// </summary>
    public static IGameOrSimEntity AddAction(IGameOrSimContext gameOrSimContext, IActionData data, ActionQueueName queue, bool addAsParallel = false) 
    {
        var e = gameOrSimContext._CreateEntity();
        ((IActionDataEntity)e).AddActionData(data, gameOrSimContext, queue, addAsParallel);
        return e;
    }

    public static bool AreActionsExecuting(GameContext context)
    {
        return context.GetGroup(GameMatcher.AnyOf(GameMatcher.ActionExecutor, GameMatcher.ActionData)).count > 0;
    }

    /// <summary>
    /// Adds up the parallel streams of every executor entity, giving zero when there are none.
    /// </summary>
    public static int GetNumParallelStreams(GameContext context)
    {
        return context.GetGroup(GameMatcher.ActionExecutor)
            .AsEnumerable()
            .Select(e => e.actionExecutor.Executor.NumCurrentParallelStreams)
            .Sum();
    }

    public static bool AreQueueActionsExecuting(GameContext context, ActionQueueName queue)
    {
        return context.GetGroup(GameMatcher.AnyOf(GameMatcher.ActionExecutor, GameMatcher.ActionData))
            .AsEnumerable()
            .Any(a => a.hasActionData && a.actionData.RequestedQueue == queue);
    }

    public static IActionData CreateStaggeredParallelAction(IEnumerable<IActionData> actions, int staggerTicks)
    {
        return new ParallelAction(actions.Select((da, i) =>
        {
            // Action i waits staggerTicks*i first: with 3 actions and 5 ticks the delays are 0, 5
            // and 10.
            return new SequenceAction(new DelayAction(staggerTicks*i), da);
        }));
    }
}
