/*
 * Supplies the shared context that actions run in, and the stream wrapper that steps one action.
 * ActionExecutionContext turns groups of actions into an action-data entity and announces it
 * through OnEntityAction. It relays pushed streams and finished actions to subscribers through its
 * other two events. ActionExecutorStreamData calls its action, passing back the payload of its
 * previous result. It then returns the stream to run next: a SequenceAction over the follow-up
 * actions, or NoopAction when there are none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Action
{
    public enum ActionQueueName
    {
        EntityTopPriority,
        EntityAction,
        OverallAction,
    }

    /// <summary>
    /// Carries the game-or-simulation context and relays three events; the Sync helpers build an
    /// entity and announce it rather than running actions themselves.
    /// </summary>
    public class ActionExecutionContext
    {
        readonly ActionExecutor eActionDispatcher;
        readonly GameActionDispatcher gActionDispatcher;

        public ActionExecutionContext(IGameOrSimContext gameOrSimContext, ActionExecutor eActionDispatcher, GameActionDispatcher gActionDispatcher)
        {
            GameOrSimContext = gameOrSimContext;
            this.eActionDispatcher = eActionDispatcher;
            this.gActionDispatcher = gActionDispatcher;
        }

        /// <summary>
        /// Builds a parallel event entity on the EntityAction queue and sets its Loop to one tick's
        /// milliseconds. OnEntityAction is raised without a null check, so at least one subscriber
        /// must be attached or the call throws NullReferenceException.
        /// </summary>
        public void DoInParallelSync(params IActionData[] actions)
        {
            var evt = ActionData<ActionDataComponent>.ParallelEvent(GameOrSimContext,
                                                                             actions,
                                                                             ActionQueueName.EntityAction);
            evt.Loop = SimulationTime.MillisecondsPerTick;
            OnEntityAction(evt);
        }

        public void DoInSequenceSync(params IActionData[] actions)
        {
            var evt = ActionData<ActionDataComponent>.SequentialEvent(GameOrSimContext,
                                                                           actions,
                                                                           ActionQueueName.EntityAction);
            evt.Loop = SimulationTime.MillisecondsPerTick;
            OnEntityAction(evt);
        }

        /// <summary>
        /// Each list becomes one SequenceAction, so items within a list run in order while the
        /// lists run side by side.
        /// </summary>
        public void DoInParallelSync(params IEnumerable<IActionData>[] actionLists)
        {
            DoInParallelSync(actionLists.Select(al => new SequenceAction(al.ToArray())).ToArray());
        }

        public void DoInSequenceSync(params IEnumerable<IActionData>[] actionLists)
        {
            DoInSequenceSync(actionLists.Select(al => new SequenceAction(al.ToArray())).ToArray());
        }

        public IGameOrSimContext GameOrSimContext { get; }

        public event Action<IActionDataEntity> OnEntityAction;
        
        public event Action<ActionExecutorStreamData> OnPushedExecution;

        public event Action<IActionDataEntity, IActionData> OnFinishedActionExecution;
        
        /// <summary>
        /// Unlike OnEntityAction, this method and PushExecution use ?.Invoke, so with no subscriber
        /// they do nothing.
        /// </summary>
        public void AppendFinishedAction(IActionDataEntity entity, IActionData data)
        {
            OnFinishedActionExecution?.Invoke(entity, data);
        }
        
        public void PushExecution(ActionExecutorStreamData stream)
        {
            OnPushedExecution?.Invoke(stream);
        }
    }

    public class ActionExecutorStreamData
    {
        public readonly ActionExecutionContext Context;
        readonly IActionData _data;
        readonly int _continuousCalls;
        IActionResult result;

        public ActionExecutorStreamData( IActionData data,
                                        ActionExecutionContext initial,
                                        int continuousCalls = 0)
        {
            Context = initial;
            _data = data;
            _continuousCalls = continuousCalls;
        }

        /// <summary>
        /// True as soon as Act has stored any result, whether that result reported IsFinished or
        /// not; ParallelAction reads this flag to drop streams.
        /// </summary>
        public bool IsFinished => result != null;
        public IActionResult Result => result;

        public ActionExecutorStreamData Act()
        {
            // On the first call result is null, so the action sees a null payload; a later call on
            // the same object passes back the previous result's payload.
            var r = _data.Act(Context, result?.Payload);
            result = r;

            if (r.GetSequentialActions.Any())
                return new ActionExecutorStreamData(new SequenceAction(r.GetSequentialActions),
                    Context, _continuousCalls + 1);
            return new ActionExecutorStreamData(
                NoopAction.Instance, Context, _continuousCalls + 1);
        }
    }
}
