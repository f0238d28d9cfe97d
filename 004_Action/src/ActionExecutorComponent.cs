/*
 * Runs chains of action data as streams. An ActionExecutor keeps running parallel streams plus a
 * FIFO of waiting ones, and each Exec call advances every parallel stream through ExecSingle.
 * ExecSingle acts the current action and, if it is unfinished, keeps it with its payload until the
 * next call. Once the action finishes, matching interceptors add actions, the result's sequential
 * actions are queued, spawned streams are collected and the next queued action runs at once. Exec
 * returns true once nothing is left.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Component.Action.Base;
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Game]
[Sim]
public class ActionExecutorComponent : IComponent {
    public ActionExecutor Executor;
    [EntityIndex]
    public ActionQueueName QueueName;
}

/// <summary>
/// Visual is true only when the wrapped context is the GameContext; a sim context gives false.
/// </summary>
public class ActionExecutionContext {
    public readonly IGameOrSimContext GameOrSimContext;
    public readonly bool Visual;
    public readonly ActionQueueName QueueName;

    public ActionExecutionContext(IGameOrSimContext gameOrSimContext, ActionQueueName queueName) {
        GameOrSimContext = gameOrSimContext;
        Visual = gameOrSimContext is GameContext;
        QueueName = queueName;
    }
}

/// <summary>
/// Current starts as NoopAction.Instance with the start action queued behind it. The first
/// ExecSingle therefore acts the no-op and, if that reports finished, reaches the start action in
/// that same call.
/// </summary>
public class ActionExecutorStreamData {
    public IActionData Current;
    public object CurrentPayload;
    public ActionExecutionContext Context;
    public ActionExecutorQueue Queue;
    public bool IsFinished;

    public ActionExecutorStreamData(IActionData startAction, ActionExecutionContext context) {
        Current = NoopAction.Instance;
        CurrentPayload = null;
        Context = context;
        Queue = new ActionExecutorQueue();
        Queue.Prepend(new List<IActionData> {startAction});
        IsFinished = false;
    }
}

public class ActionExecutor {
    private readonly IList<ActionExecutorStreamData>
        _parallelStreams = new List<ActionExecutorStreamData>();

    /// <summary>
    /// A waiting stream moves into the parallel list only when that list is empty, so waiting
    /// streams run one at a time in enqueue order.
    /// </summary>
    private readonly Queue<ActionExecutorStreamData>
        _queuedStreams = new Queue<ActionExecutorStreamData>();

    public ActionExecutor(ActionExecutorStreamData begin,
        System.Func<IActionData, bool> interceptorPrefilter) {
        _parallelStreams.Add(begin);
        this.interceptorPrefilter = interceptorPrefilter;
    }

    public void QueueStream(ActionExecutorStreamData stream) {
        _queuedStreams.Enqueue(stream);
    }

    public void QueueParallelStream(ActionExecutorStreamData stream) {
        _parallelStreams.Add(stream);
    }

    private readonly System.Func<IActionData, bool> interceptorPrefilter;

    public bool Exec() {
        var finishedStreams = new List<ActionExecutorStreamData>();
        var addedStreams = new List<ActionExecutorStreamData>();

        foreach (ActionExecutorStreamData stream in _parallelStreams) {
            (bool isFinished, IList<ActionExecutorStreamData> createdStreams) = ExecSingle(stream);
            if (isFinished) {
                stream.IsFinished = true;
                finishedStreams.Add(stream);
            }

            addedStreams.AddRange(createdStreams);
        }

        // Changes are applied after the loop because altering _parallelStreams during its foreach
        // would throw. Spawned streams therefore first run on the next Exec.
        foreach (ActionExecutorStreamData stream in finishedStreams) {
            _parallelStreams.Remove(stream);
        }

        finishedStreams.Clear();

        foreach (ActionExecutorStreamData newStream in addedStreams) {
            _parallelStreams.Add(newStream);
        }

        addedStreams.Clear();

        // Example: the last parallel stream finishes while two streams wait. The first is dequeued
        // and false is returned, so it starts on the next call.
        if (_parallelStreams.Empty()) {
            if (_queuedStreams.Count == 0) {
                return true;
            }

            _parallelStreams.Add(_queuedStreams.Dequeue());
        }

        return false;
    }

    /// <summary>
    /// Returns the finished flag and the spawned streams. Finished actions chain within one call,
    /// so several instantly finishing actions can run in a single Exec; only an unfinished result
    /// or an empty queue stops it.
    /// </summary>
    private (bool, IList<ActionExecutorStreamData>) ExecSingle(ActionExecutorStreamData data) {
        var streams = new List<ActionExecutorStreamData>();

        bool continueLoop = false;
        do {
            // Current is null once the queue ran dry. As continueLoop is never reset inside the
            // loop, this check is what ends it in that case.
            if (data.Current == null) {
                return (true, streams);
            }

            IActionResult result = data.Current.Act(data.Context, data.CurrentPayload);

            if (result.IsFinished) {
                // The casts to IBossEntity, ICardAreaEntity and the other entity interfaces below
                // throw InvalidCastException for any interceptor source entity that lacks them.
                if (interceptorPrefilter(data.Current)) {
                    // Fixed order: bosses first, then by area as the screen shows them top to
                    // bottom, left to right (Trinkets, HeroGearWeapon, HeroDrawPile, Board, Quests,
                    // HeroGearArmor, others), then by position, then by ID. Dividing the pile index
                    // by 9999 keeps it below 1 so it never crosses into the next area, e.g. index 5
                    // in HeroDrawPile gives 2.0005.
                    var sortedInterceptors = data.Context.GameOrSimContext._GetEntitiesWithActionInterceptorSource()
                        .SelectMany(e => ((IActionInterceptorSourceEntity) e)
                            .actionInterceptorSource.Interceptors.Select(i => (e, i)))
                        .Where(t => t.i.Prefilter(data.Current, t.e, data.Context))
                        .OrderBy(t => ((IBossEntity) t.e).isBoss ? 0 : 1)
                        .ThenBy(t => !((ICardAreaEntity) t.e).hasCardArea
                            ? 99
                            : ((ICardAreaEntity) t.e).cardArea.Area switch {
                                Base.Card.CardArea.Trinkets =>
                                    0 + (((ICardInPileIndexEntity) t.e).hasCardInPileIndex
                                        ? ((ICardInPileIndexEntity) t.e).cardInPileIndex.index / 9999f
                                        : 0),
                                Base.Card.CardArea.HeroGearWeapon =>
                                    1 + (((ICardInPileIndexEntity) t.e).hasCardInPileIndex
                                        ? ((ICardInPileIndexEntity) t.e).cardInPileIndex.index / 9999f
                                        : 0),
                                Base.Card.CardArea.HeroDrawPile =>
                                    2 + (((ICardInPileIndexEntity) t.e).hasCardInPileIndex
                                        ? ((ICardInPileIndexEntity) t.e).cardInPileIndex.index / 9999f
                                        : 0),
                                Base.Card.CardArea.Board =>
                                    3 + (((IBoardLocationEntity) t.e).hasBoardLocation
                                        ? Base.Board.BoardUtils.GetSortIndex0To1(
                                            ((IBoardLocationEntity) t.e).boardLocation.location)
                                        : 0),
                                Base.Card.CardArea.Quests =>
                                    4 + (((ICardInPileIndexEntity) t.e).hasCardInPileIndex
                                        ? ((ICardInPileIndexEntity) t.e).cardInPileIndex.index / 9999f
                                        : 0),
                                Base.Card.CardArea.HeroGearArmor =>
                                    5 + (((ICardInPileIndexEntity) t.e).hasCardInPileIndex
                                        ? ((ICardInPileIndexEntity) t.e).cardInPileIndex.index / 9999f
                                        : 0),
                                _ => 6
                            })
                        .ThenBy(t => ((IIDEntity) t.e).iD.value);

                    // The sorted query is evaluated by this loop. OnEndAction is called per
                    // interceptor in sorted order, and the results are concatenated in that order.
                    IEnumerable<IActionData> createdActions = Enumerable.Empty<IActionData>();
                    foreach ((IGameOrSimEntity entity, IActionInterceptor interceptor) in sortedInterceptors) {
                        createdActions = createdActions.Concat(
                            interceptor.OnEndAction(data.Current, entity, data.Context));
                    }

                    data.Queue.Prepend(createdActions);
                }

                // Interceptor actions reach Prepend before the result's sequential actions.
                // Clearing Current first leaves it null if GetNext finds nothing.
                data.Current = null;
                data.CurrentPayload = null;
                data.Queue.Prepend(result.GetSequentialActions);
                foreach (ActionExecutorStreamData createdStream in result.GetParallelStreams) {
                    streams.Add(createdStream);
                }

                var next = data.Queue.GetNext();
                if (next != null) {
                    data.Current = next;
                    continueLoop = true;
                }
            }
            else {
                // The action stays Current and is acted again on the next Exec with this payload.
                data.CurrentPayload = result.Payload;

                foreach (ActionExecutorStreamData createdStream in result.GetParallelStreams) {
                    streams.Add(createdStream);
                }

                return (false, streams);
            }
        } while (continueLoop);

        return (true, streams);
    }

    public int NumCurrentParallelStreams => _parallelStreams.Count();
}
