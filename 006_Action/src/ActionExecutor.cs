/*
 * Runs actions as streams, each holding a current action, its payload and a queue of pending
 * actions. Exec advances every active parallel stream once through ExecSingle, which keeps calling
 * Act while actions finish and pulls the next action from that stream's queue. When an action
 * finishes, interceptors on ActionInterceptorSource entities may add actions to the same queue,
 * and any result can spawn new parallel streams. Streams passed to QueueStream wait until no
 * parallel stream is left, and one is then started per Exec call.
 */
using Action;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Passed unchanged to every Act call and interceptor hook.
/// </summary>
public class ActionExecutionContext {
    public readonly IGameOrSimContext GameOrSimContext;

    public ActionExecutionContext(IGameOrSimContext gameOrSimContext) {
        GameOrSimContext = gameOrSimContext;
    }
}

public class ActionExecutorStreamData {
    public IActionData Current;
    /// <summary>
    /// Holds the payload from the last unfinished Act, which is handed back to the same action on
    /// its next Act call and reset to null once that action finishes.
    /// </summary>
    public object CurrentPayload = null;
    public ActionExecutionContext Context;
    public Component.Action.Base.ActionExecutorQueue Queue;
    public bool IsFinished = false;

    public ActionExecutorStreamData(IActionData startAction, ActionExecutionContext context) {
        // The start action does not run directly: it waits in the queue and is only taken by
        // GetNext after the NoopAction reports finished.
        Current = NoopAction.Instance;
        Context = context;
        Queue = new Component.Action.Base.ActionExecutorQueue();
        Queue.Prepend(new List<IActionData> { startAction });
    }
}

public class ActionExecutor {
    /// <summary>
    /// Decides, for each finished action, whether interceptors are consulted at all; each
    /// interceptor's own Prefilter then narrows the set.
    /// </summary>
    private readonly Func<Action.IActionData, bool> interceptorPrefilter;
    private readonly IList<ActionExecutorStreamData> _parallelStreams = new List<ActionExecutorStreamData>();
    /// <summary>
    /// These streams stay idle until the parallel list is empty, and then one is moved over per
    /// Exec call, in first-in first-out order.
    /// </summary>
    private readonly Queue<ActionExecutorStreamData> _queuedStreams = new Queue<ActionExecutorStreamData>();

    public ActionExecutor(ActionExecutorStreamData begin, Func<IActionData, bool> interceptorPrefilter) {
        _parallelStreams.Add(begin);
        this.interceptorPrefilter = interceptorPrefilter;
    }

    public void QueueStream(ActionExecutorStreamData stream) {
        _queuedStreams.Enqueue(stream);
    }

    public void QueueParallelStream(ActionExecutorStreamData stream) {
        _parallelStreams.Add(stream);
    }

    /// <summary>
    /// Returns true iff the entire Action is finished.
    /// </summary>
    public bool Exec() {
        // Removals and additions are collected and applied after the loop, because changing
        // _parallelStreams inside its foreach would throw.
        List<ActionExecutorStreamData> removalList = new List<ActionExecutorStreamData>();
        List<ActionExecutorStreamData> additionalStreams = new List<ActionExecutorStreamData>();
        foreach (ActionExecutorStreamData stream in _parallelStreams) {
            var (finished, additional) = ExecSingle(stream);
            if (finished) {
                stream.IsFinished = true;
                removalList.Add(stream);
            }
            additionalStreams.AddRange(additional);
        }
        foreach (ActionExecutorStreamData stream in removalList) {
            _parallelStreams.Remove(stream);
        }
        removalList.Clear();
        foreach (ActionExecutorStreamData stream in additionalStreams) {
            _parallelStreams.Add(stream);
        }
        additionalStreams.Clear();
        // A dequeued stream first runs on the next Exec call, so this call still returns false;
        // true means both collections are empty.
        if (_parallelStreams.Empty()) {
            if (_queuedStreams.Empty()) {
                return true;
            }
            _parallelStreams.Add(_queuedStreams.Dequeue());
        }
        return false;
    }

    /// <returns>Whether this stream is finished, and any additional parallel streams</returns>
    private (bool, IList<ActionExecutorStreamData>) ExecSingle(ActionExecutorStreamData data) {
        IList<ActionExecutorStreamData> additionalStreams = new List<ActionExecutorStreamData>();
        bool continueLooping;
        // Loops so that one Exec call can run several actions that finish at once, stopping at the
        // first unfinished action or at an empty queue.
        do {
            continueLooping = false;
            if (data.Current == null) {
                return (true, additionalStreams);
            }
            IActionResult res = data.Current.Act(data.Context, data.CurrentPayload);
            if (res.IsFinished) { // Move to next step in sequential queue
                if (interceptorPrefilter(data.Current)) { // Apply OnEndAction only if prefilter passes
                    // Interceptors are ordered bosses first, then by area rank (Neutral 0 through
                    // Reserve 5, unlisted areas 6, no area 99) plus a fraction for pile or board
                    // position, and then by entity ID.
                    var sortedInterceptors = data.Context.GameOrSimContext._GetEntitiesWithActionInterceptorSource()
                        .SelectMany(e => e.actionInterceptorSource.Interceptors.Select(i => (e, i)))
                        .Where(t => t.i.Prefilter(data.Current, t.e, data.Context))
                        .OrderBy(t => t.e.isBoss ? 0 : 1) // Bosses first
                        .ThenBy(t => {
                            if (!t.e.hasCardArea) {
                                return 99f;
                            }
                            float val = 0f;
                            // Sort by order of areas dependent on type, top->bottom, left->right
                            switch (t.e.cardArea.Area) {
                                case Base.Card.CardArea.Neutral:
                                    // Example: a Neutral card at pile index 3 sorts at 0 + 3/9999
                                    // ≈ 0.0003; the fraction stays below the next area's rank
                                    // while the index is under 9999.
                                    val = 0 + (t.e.hasCardInPileIndex ? t.e.cardInPileIndex.index / (float)9999.0 : 0);
                                    break;
                                case Base.Card.CardArea.Deck:
                                    val = 1 + (t.e.hasCardInPileIndex ? t.e.cardInPileIndex.index / (float)9999.0 : 0);
                                    break;
                                case Base.Card.CardArea.Discard:
                                    val = 2 + (t.e.hasCardInPileIndex ? t.e.cardInPileIndex.index / (float)9999.0 : 0);
                                    break;
                                case Base.Card.CardArea.OnBoard:
                                    val = 3 + (t.e.hasBoardLocation ? Base.Board.BoardUtils.GetSortIndex0To1(t.e.boardLocation.location) : 0);
                                    break;
                                case Base.Card.CardArea.Overworld:
                                    val = 4 + (t.e.hasCardInPileIndex ? t.e.cardInPileIndex.index / (float)9999.0 : 0);
                                    break;
                                case Base.Card.CardArea.Reserve:
                                    val = 5 + (t.e.hasCardInPileIndex ? t.e.cardInPileIndex.index / (float)9999.0 : 0);
                                    break;
                                default:
                                    val = 6;
                                    break;
                            }

                            return val;
                        })
                        .ThenBy(t => t.e.iD.value); // Within areas sort by ID
                    IEnumerable<IActionData> extraActions = Enumerable.Empty<IActionData>();
                    foreach (var (e, interceptor) in sortedInterceptors) {
                        extraActions = extraActions.Concat(interceptor.OnEndAction(data.Current, e, data.Context));
                    }
                    // Prepend is called for the interceptor actions first and for the result's
                    // sequential actions second, so swapping these calls changes which actions run
                    // next.
                    data.Queue.Prepend(extraActions);
                }
                // Current is cleared only after the interceptor query has been enumerated, because
                // its Prefilter calls and the OnEndAction calls read it.
                data.Current = null;
                data.CurrentPayload = null;
                data.Queue.Prepend(res.GetSequentialActions);
                foreach (ActionExecutorStreamData newStream in res.GetParallelStreams) {
                    additionalStreams.Add(newStream);
                }
                // A null here means the queue is empty, so the loop ends and the stream is
                // reported finished.
                IActionData next = data.Queue.GetNext();
                if (next != null) {
                    data.Current = next;
                    continueLooping = true;
                }
            } else { // Active action not finished yet, return below
                // Unfinished: the payload is kept for the next Act call, and the stream is
                // reported as still running along with any streams it spawned.
                data.CurrentPayload = res.Payload;
                foreach (ActionExecutorStreamData newStream in res.GetParallelStreams) {
                    additionalStreams.Add(newStream);
                }
                return (false, additionalStreams);
            }
        } while (continueLooping);
        return (true, additionalStreams);
    }

    /// <summary>
    /// Counts only the active parallel streams, not those waiting from QueueStream.
    /// </summary>
    public int NumCurrentParallelStreams => _parallelStreams.Count();
}

public static class IEnumeratorExtensions {
    /// <summary>
    /// Lazily skips null elements of a sequence of reference types.
    /// </summary>
    public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> o) where T : class {
        return o.Where(x => x != null);
    }
}
