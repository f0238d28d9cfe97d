/*
 * Implements the concrete actions and the two result kinds that drive them. An action returns
 * ActionResultFinished to end, optionally naming follow-up actions to run in order or streams to
 * start. It returns ActionResultContinue to be called again with the payload it carried.
 * ParallelAction and ParallelStaggeredAction hand out one stream per child on their first call,
 * then poll until every stream has run. RepeatAction and RepeatTimesAction queue their child as
 * sequential follow-ups, and DelayAction and DelayUntilAction return Continue until a tick count
 * or a predicate is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Component;

namespace Action
{
    /// <summary>
    /// Ends the current action, but any sequential actions it carries are what runs next, so a
    /// finished result can still continue the work.
    /// </summary>
    public class ActionResultFinished : IActionResult
    {
        public static ActionResultFinished Simple = new ActionResultFinished((IActionData) null);

        public ActionResultFinished( IEnumerable<IActionData> sequential,
                                     IEnumerable<ActionExecutorStreamData> parallel)
        {
            // A null sequence becomes an empty array. A non-null sequence is kept as given, so a
            // lazy enumerable is read only later, whereas parallel streams are copied into an
            // array here.
            GetSequentialActions = sequential == null ? Array.Empty<IActionData>() : sequential;
            GetParallelStreams = parallel == null
                ? Array.Empty<ActionExecutorStreamData>()
                : parallel.ToArray();
        }

        public ActionResultFinished(IActionData sequential = null)
        {
            GetSequentialActions = sequential == null ? Array.Empty<IActionData>() : new[] {sequential};
            GetParallelStreams = Array.Empty<ActionExecutorStreamData>();
        }

        public IEnumerable<IActionData> GetSequentialActions { get; }
        public bool IsFinished => true;
        public object Payload => null;

        public ActionExecutorStreamData[] GetParallelStreams { get; }
    }

    /// <summary>
    /// Keeps the action alive: the payload is handed back on the next call, and sequential actions
    /// are always empty.
    /// </summary>
    public class ActionResultContinue : IActionResult
    {
        public static readonly ActionResultContinue Simple = new ActionResultContinue(null);

        private ActionResultContinue(object payload = null)
        {
            Payload = payload;
            GetParallelStreams = Array.Empty<ActionExecutorStreamData>();
        }

        public ActionResultContinue(object payload, params ActionExecutorStreamData[] parallel)
        {
            Payload = payload;
            GetParallelStreams = parallel;
        }

        public IEnumerable<IActionData> GetSequentialActions => Array.Empty<IActionData>();

        public bool IsFinished => false;
        public object Payload { get; private set; }

        public ActionExecutorStreamData[] GetParallelStreams { get; }
    }

    /// <summary>
    /// Runs every child action as its own stream and finishes once all those streams have acted.
    /// </summary>
    public class ParallelAction : IActionData
    {
        public readonly IEnumerable<IActionData> Actions;

        public ParallelAction(IEnumerable<IActionData> actions)
        {
            Actions = actions;
        }

        public ParallelAction(params IActionData[] actions)
        {
            Actions = actions;
        }

        public IActionResult Act( ActionExecutionContext context, object payload)
        {
            // The first call sees no payload. It creates one stream per child and returns them
            // both inside the payload and as parallel streams; the objects are the same, so acting
            // on a returned stream updates the tracked one.
            if (payload == null)
            {
                var p = new Payload(Actions, context);
                return new ActionResultContinue(p, p._streams.ToArray());
            }

            // The payload must be the private Payload returned earlier; any other object throws
            // InvalidCastException.
            var payload1 = (Payload) payload;
            // Finished streams are collected first and removed afterwards, because removing from a
            // List while enumerating it with foreach throws InvalidOperationException.
            var toDelete = new List<ActionExecutorStreamData>();
            foreach (var stream in payload1._streams)
                if (stream.IsFinished)
                    toDelete.Add(stream);

            foreach (var d in toDelete)
                payload1._streams.Remove(d);
            toDelete.Clear();

            // Example: with three children, if two streams have acted by this call, one remains
            // and the action continues. With no children at all, the second call finishes.
            if (payload1._streams.Count == 0)
                return ActionResultFinished.Simple;

            return new ActionResultContinue(payload1, Array.Empty<ActionExecutorStreamData>());
        }

        private class Payload
        {
            public readonly IList<ActionExecutorStreamData> _streams;

            public Payload(IEnumerable<IActionData> actions, ActionExecutionContext context)
            {
                _streams = actions
                           .Select(a => new ActionExecutorStreamData(a, context))
                           .ToList();
            }
        }
    }

    /// <summary>
    /// Like ParallelAction, but each non-empty sequence begins with a delay that grows with the
    /// number of sequences already started.
    /// </summary>
    public class ParallelStaggeredAction : IActionData
    {
        public readonly IList<IEnumerable<IActionData>> Actions;
        readonly int staggerTicks;

        public ParallelStaggeredAction(IList<IEnumerable<IActionData>> actions, int staggerTicks)
        {
            Actions = actions;
            this.staggerTicks = staggerTicks;
        }

        public IActionResult Act( ActionExecutionContext context, object payload)
        {
            if (payload == null)
            {
                var p = new Payload(Actions, context, staggerTicks);
                return new ActionResultContinue(p, p._streams.ToArray());
            }

            var payload1 = (Payload) payload;
            var toDelete = new List<ActionExecutorStreamData>();
            foreach (var stream in payload1._streams)
                if (stream.IsFinished)
                    toDelete.Add(stream);

            foreach (var d in toDelete)
                payload1._streams.Remove(d);
            toDelete.Clear();

            if (payload1._streams.Count == 0)
                return ActionResultFinished.Simple;

            return new ActionResultContinue(payload1, Array.Empty<ActionExecutorStreamData>() );
        }

        class Payload
        {
            public readonly IList<ActionExecutorStreamData> _streams;
            public readonly IList<bool> _hadAnyActions;

            public Payload(IList<IEnumerable<IActionData>> actions, ActionExecutionContext context, int staggerTicks)
            {
                // One flag per sequence, set when that sequence yields its first action; the
                // number of set flags decides the next delay.
                _hadAnyActions = Enumerable.Repeat(false, actions.Count).ToArray();
                _streams = actions
                          .Select(( a,
                                    i) =>
                               {
                                   // Lazily prefixes a sequence with DelayAction(active *
                                   // staggerTicks), where active counts started sequences
                                   // including this one. With staggerTicks 5 and sequences first
                                   // read in order 0, 1, 2, the delays are 5, 10 and 15 ticks.
                                   // Order follows enumeration, not index, and an empty sequence
                                   // never sets its flag, so it adds nothing to later delays.
                                   IEnumerable<IActionData> StaggerAction(IEnumerable<IActionData> outer, int index)
                                   {
                                       foreach (var actionData in outer)
                                       {
                                           if (!_hadAnyActions[index])
                                           {
                                               _hadAnyActions[index] = true;
                                               var active = _hadAnyActions.Where(h => h).Count();
                                               yield return new DelayAction(active * staggerTicks);
                                           }

                                           yield return actionData;
                                       }
                                   }

                                   return new SequenceAction(StaggerAction(a, i));
                               }
                           )
                          .Select(a => new ActionExecutorStreamData(a, context))
                          .ToList();
            }
        }
    }
    
    /// <summary>
    /// Loops by queueing itself again: each call asks CheckDoneF, and if not done, runs RA followed
    /// by this same action.
    /// </summary>
    public class RepeatAction : IActionData
    {
        public readonly IActionData RA;
        public readonly Func<IActionResult> CheckDoneF;

        public RepeatAction( Func<IActionResult> checkDoneF, IActionData repeatAction)
        {
            RA = repeatAction;
            CheckDoneF = checkDoneF;
        }
        
        public IActionResult Act( ActionExecutionContext context, object payload)
        {
            var result = CheckDoneF();
            // The check runs before RA, so RA runs zero times if CheckDoneF already reports
            // finished on the first call; that result is returned unchanged.
            if (result.IsFinished)
                return result;
            return new ActionResultFinished(new List<IActionData>{RA, this}, result.GetParallelStreams);
        }
    }
    
    

    public class RepeatTimesAction : IActionData
    {
        public readonly IActionData RepeatAction;
        public readonly int Times;
        public readonly IMethod Method;

        public interface IMethod
        {
        }

        public class Sequenced : IMethod
        {
            private Sequenced()
            {
            }

            public static Sequenced Instance = new Sequenced();
        }

        public class Staggered : IMethod
        {
            public readonly int Delay;

            public Staggered(int delay)
            {
                Delay = delay;
            }
        }

        public RepeatTimesAction(int times, IActionData repeatAction, IMethod method)
        {
            this.RepeatAction = repeatAction;
            Times = times;
            Method = method;
        }

        public RepeatTimesAction(int times, IActionData repeatAction)
            : this(times, repeatAction, Sequenced.Instance)
        {
        }

        /// <summary>
        /// Places the same RepeatAction instance in the list Times times and runs the list as one
        /// sequence; Times of zero or less gives an empty sequence.
        /// </summary>
        public IActionResult Act( ActionExecutionContext context, object payload)
        {
            var l = new List<IActionData>();
            // Because the instance is shared, any state it keeps, such as a DelayAction's start
            // tick, carries over between repeats.
            for (var i = 0; i < Times; i++) l.Add(RepeatAction);

            if (Method is Sequenced)
            {
                return new ActionResultFinished(new SequenceAction(l));
            }

            throw new Exception("!");
        }
    }

    public class SequenceAction : IActionData
    {
        public readonly IEnumerable<IActionData> Seq;

        public SequenceAction(IEnumerable<IActionData> seq)
        {
            Seq = seq;
        }

        public SequenceAction(params IActionData[] s)
        {
            Seq = s;
        }

        /// <summary>
        /// Does no work itself: Seq is returned as sequential follow-ups for the caller to run in
        /// order, and is not enumerated here.
        /// </summary>
        public IActionResult Act( ActionExecutionContext context, object payload)
        {
            return new ActionResultFinished(Seq, null);
        }
    }

    public class WrapperAction : IActionData
    {
        private readonly Func<ActionExecutionContext, object, IActionResult> f;

        public WrapperAction(Func<ActionExecutionContext, object, IActionResult> f)
        {
            this.f = f;
        }

        /// <summary>
        /// The function's returned action becomes the single follow-up of a finished result; a null
        /// return means no follow-up.
        /// </summary>
        public WrapperAction(Func<ActionExecutionContext, object, IActionData> f)
            : this((context, payload) => new ActionResultFinished(f(context, payload)))
        {
        }

        public WrapperAction(Action<ActionExecutionContext> f)
            : this((context, payload) =>
            {
                f(context);
                return ActionResultFinished.Simple;
            })
        {
        }

        public IActionResult Act( ActionExecutionContext context, object payload)
        {
            return f(context, payload);
        }
    }

    public class DelayAction : IActionData
    {
        readonly int _numTicks;
        int? startTick;

        public DelayAction(int numTicks, int? startTick = null)
        {
            _numTicks = numTicks;
            this.startTick = startTick;
        }

        public IActionResult Act( ActionExecutionContext context, object payload)
        {
            // Outside a GameContext the delay finishes on its first call.
            if (!(context.GameOrSimContext is GameContext ingame))
                return ActionResultFinished.Simple;

            var currentTick = (int)ingame.IngameTick;
            // The start tick is fixed on the first call unless the constructor supplied it, and is
            // kept for every later call on this instance.
            if (!startTick.HasValue)
                startTick = currentTick;

            // Example: numTicks 3, first called at tick 10, continues at ticks 10 to 12 and
            // finishes at 13; numTicks 0 finishes on the first call.
            if (currentTick >= startTick + _numTicks)
                return ActionResultFinished.Simple;

            return ActionResultContinue.Simple;
        }
    }

    public class DelayUntilAction : IActionData
    {
        readonly Func<bool> _untilFunc;

        public DelayUntilAction(Func<bool> untilFunc)
        {
            _untilFunc = untilFunc;
        }

        /// <summary>
        /// Polls the predicate on every call, with no check of the context or tick.
        /// </summary>
        public IActionResult Act( ActionExecutionContext context, object payload)
        {
            if (_untilFunc())
                return ActionResultFinished.Simple;

            return ActionResultContinue.Simple;
        }
    }

    public class NoopAction : IActionData
    {
        /// <summary>
        /// Shared instance that finishes at once; ActionExecutorStreamData uses it as the next
        /// stream when a result has no follow-ups.
        /// </summary>
        public static readonly NoopAction Instance = new NoopAction();

        private NoopAction()
        {
        }

        public IActionResult Act( ActionExecutionContext context, object payload)
        {
            return ActionResultFinished.Simple;
        }
    }
}
