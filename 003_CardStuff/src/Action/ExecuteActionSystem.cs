/*
 * Drives queued actions each tick: every entity carrying ActionData becomes an executor stream for
 * its requested queue. If another entity already holds an executor for that queue, the stream is
 * queued on that executor, in parallel or in sequence, and the carrier entity is destroyed.
 * Otherwise the entity gets its own ActionExecutor. Every entity that has an executor is then
 * stepped once per Execute call and destroyed when it reports finished.
 */
using System.Linq;
using Action;
using CardStuff.Action;
using CardStuff.Utils;
using Core;
using Core.Action;
using Entitas;

namespace Action
{
    public class ExecuteActionSystem : IExecuteSystem
    {
        private IGroup<GameEntity> _actionDataGroup;
        private Contexts _contexts;

        public ExecuteActionSystem(Contexts contexts)
        {
            _actionDataGroup = contexts.game.GetGroup(GameMatcher.ActionData);
            _contexts = contexts;
        }
        
        /// <summary>
        /// Passed to each new ActionExecutor as a predicate. It returns false for the listed
        /// control-flow, visual and board-movement action types and true for every other action.
        /// </summary>
        private static bool InterceptorPrefilter(IActionData a)
        {
            return !(a is NoopAction ||
                     a is SequenceAction ||
                     a is DelayAction ||
                     a is DelayUntilAction ||
                     a is WrapperAction ||
                     a is ParallelAction ||
                     a is ParallelStaggeredAction ||
                     a is TriggerAnimationAction ||
                     a is TriggerSoundAction ||
                     a is ActivateCardAction ||
                     a is DeactivateCardAction ||
                     a is ApplyGlobalBuff ||
                     a is AffectCardAndLocationAction ||
                     a is VisualOnlyMoveCardAction ||
                     a is MoveCardToBoardAction ||
                     a is MoveCardToTrinketsAction ||
                     a is CreateCardAtBoardLocationStartingFromPositionAction);
        }

        public void Execute()
        {
            foreach (var ent in _actionDataGroup.GetEntities())
            {
                ActionQueueName queueName = ent.actionData.RequestedQueue;
                
                if (!ent.hasActionExecutor)
                {
                    IGameOrSimContext c = ent.actionData.Context;
                    
                    ActionExecutionContext ac = new ActionExecutionContext(c, queueName);
                    ActionExecutorStreamData asd = new ActionExecutorStreamData(ent.actionData.Data, ac);
                
                    // Only the first entity found with an executor for this queue receives the new
                    // stream.
                    IGameOrSimEntity other = c._GetEntitiesWithActionExecutor(queueName).FirstOrDefault();
                    if (other != null)
                    {
                        if (ent.actionData.AddAsParallel)
                        {
                            other.actionExecutor.Executor.QueueParallelStream(asd);
                        }
                        else
                        {
                            other.actionExecutor.Executor.QueueStream(asd);
                        }
                        other.isDestroyed = false; //Ensure we keep processing this entity next loop, so the other entity doesn't just get stuck
                        // This entity only carried the data, which now lives in the other
                        // executor. It has no executor of its own, so the stepping block below
                        // skips it.
                        ent.isDestroyed = true;
                    }
                    else
                    {
                        ActionExecutor ae = new ActionExecutor(asd, InterceptorPrefilter);
                        ent.AddActionExecutor(ae, queueName);
                    }
                }

                // A newly created executor runs its first step in the same Execute call that
                // created it.
                if (ent.hasActionExecutor)
                {
                    bool finished = ent.actionExecutor.Executor.Exec();
                    if (finished)
                    {
                        ent.isDestroyed = true;
                    }
                }
            }
        }
    }
}
