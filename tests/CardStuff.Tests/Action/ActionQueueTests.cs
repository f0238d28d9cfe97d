/*
 * Drives the action executor on a bare game context and reads the order in which actions ran from
 * a shared log. Run advances the ingame tick between Exec calls until the executor reports it is
 * done, so delays are counted in ticks. The second test puts an entity carrying an interceptor
 * into the context and checks where the intercepted action's extra step lands.
 */
using System.Collections.Generic;
using Action;
using Xunit;

namespace CardStuff.Tests.Actions
{
    public class ActionQueueTests
    {
        readonly GameContext game = new Contexts().game;
        readonly List<string> log = new List<string>();

        /// <summary>
        /// Wraps a log entry as an action, so the order of entries in the list is the order of
        /// execution.
        /// </summary>
        IActionData Log(string s) => new WrapperAction(c => log.Add(s));

        ActionExecutorStreamData Stream(params IActionData[] actions) =>
            new ActionExecutorStreamData(new SequenceAction(actions), new ActionExecutionContext(game, ActionQueueName.Game));

        /// <summary>
        /// Exec returning false means work remains; each such call moves the tick on by one, and
        /// more than 49 ticks fail the test so a stuck executor cannot loop forever.
        /// </summary>
        void Run(ActionExecutor executor)
        {
            game.SetIngameTick(0);
            for (var tick = 1; !executor.Exec(); tick++)
            {
                Assert.True(tick < 50);
                game.ReplaceIngameTick(tick);
            }
        }

        [Fact]
        public void RunsSequencesInOrderAndParallelStreamsSideBySide()
        {
            var executor = new ActionExecutor(Stream(
                Log("a"),
                new ParallelAction(new SequenceAction(new DelayAction(3), Log("slow")), Log("fast")),
                Log("b")), _ => false);
            executor.QueueStream(Stream(Log("queued")));
            executor.QueueParallelStream(Stream(new DelayAction(1), Log("parallel")));
            Run(executor);
            // "b" waits for both ParallelAction branches, including the three-tick delay, and the
            // stream queued with QueueStream runs only after the main stream ends, while the
            // parallel stream's entry lands between "a" and "fast".
            Assert.Equal(new[] { "a", "parallel", "fast", "slow", "b", "queued" }, log);
        }

        /// <summary>
        /// Logs its name and finishes; only a step named "hit" returns a follow-up action, which
        /// logs "follow-up".
        /// </summary>
        class Step : IActionData
        {
            public readonly string Name;
            public readonly List<string> Log;
            public Step(string name, List<string> log) { Name = name; Log = log; }
            public IActionResult Act(ActionExecutionContext context, object payload)
            {
                Log.Add(Name);
                return new ActionResultFinished(Name == "hit" ? new WrapperAction(c => Log.Add("follow-up")) : null);
            }
        }

        class Interceptor : IActionInterceptor
        {
            /// <summary>
            /// Only "hit" passes; the cast expects every action offered here to be a Step, which
            /// the executor's predicate in the test below matches.
            /// </summary>
            public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) => ((Step)a).Name == "hit";
            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
            {
                // The new step shares the original's log, and its name fails Prefilter, so it is
                // not intercepted in turn.
                yield return new Step("intercepted", ((Step)a).Log);
            }
        }

        [Fact]
        public void InterceptorActionsRunAfterTheActionsOwnFollowUps()
        {
            var source = game.CreateEntity();
            source.AddID(new EntityID(1));
            // The interceptor lives on an entity in the game context, given an ID and an
            // interceptor source.
            source.AddActionInterceptorSource(new IActionInterceptor[] { new Interceptor() });
            // The predicate is true for each Step, so both steps may reach the interceptor, whose
            // Prefilter then narrows to "hit".
            Run(new ActionExecutor(Stream(new Step("hit", log), new Step("miss", log)), a => a is Step));
            // The follow-up returned by "hit" runs before the interceptor's step, and both come
            // before "miss".
            Assert.Equal(new[] { "hit", "follow-up", "intercepted", "miss" }, log);
        }
    }
}
