/*
 * Plays emerald animations. Collecting flies one Emerald projectile per unit from a start point to
 * the gold indicator. Spending flies SpendEmerald projectiles from that indicator to a target.
 * Each projectile is paired with a coin sound that plays once that projectile finishes. Both
 * actions work only inside a GameContext; in any other context they do nothing and yield nothing.
 */
using System.Collections.Generic;
using Action;
using Core;
using Core.Action;
using Core.Localization;
using Core.Service;
using Godot;

namespace CardStuff.Action
{
    public class AnimateEmeraldsCollectionAction : SimpleAction
    {
        private readonly int amount;
        private readonly Vector2 startPosition;

        public AnimateEmeraldsCollectionAction(int amount, Vector2 startPosition)
        {
            this.amount = amount;
            this.startPosition = startPosition;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext gc)
            {
                var actions = new List<IActionData>();
                // A fresh generator is seeded with 0 on each call. Each sound's pitch is 1 plus an
                // offset drawn by Range(-0.1f, 0.1f), so the clinks differ slightly.
                var r = new MyRandom(0);
                for (var i = 0; i < amount; i++)
                {
                    // All projectiles are created here, up front and before any waiting. An amount
                    // of 0 or less creates none, but an empty parallel action is still queued.
                    var p = ProjectileUtils.CreateProjectile(ProjectileType.Emerald,
                        startPosition, global::Base.Utils.ScreenPositionUtils.CalculateGoldIndicatorPositionScreen(), 
                        context.GameOrSimContext as GameContext);
                    actions.Add(new SequenceAction(ProjectileUtils.WaitUntilFinished(p),
                        new TriggerSoundAction(new SoundTrigger("coinCling", 1f + r.Range(-0.1f, 0.1f)))));
                }
                // The per-projectile sequences run in parallel and are pushed onto the StackAlways
                // queue immediately, while Act itself yields nothing.
                ActionService.AddAction(gc, new ParallelAction(actions), ActionQueueName.StackAlways, immediate: true);
            }

            yield break;
        }
    }
    
    public class AnimateSpendEmeraldsAction : SimpleAction
    {
        private readonly int amount;
        private readonly Vector2 targetPosition;
        private readonly System.Action<int> onCreatedParticleF;

        public AnimateSpendEmeraldsAction(int amount, Vector2 targetPosition, System.Action<int> onCreatedParticleF)
        {
            this.amount = amount;
            this.targetPosition = targetPosition;
            this.onCreatedParticleF = onCreatedParticleF;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext gc)
            {
                var actions = new List<IActionData>();
                var r = new MyRandom(0);
                for (var i = 0; i < amount; i++)
                {
                    // The loop variable is copied so each lambda reports its own index to
                    // onCreatedParticleF; capturing i directly would see the value it holds after
                    // the loop ends.
                    var ii = i;
                    actions.Add(new SequenceAction(
                        new WrapperAction((d, _) =>
                        {
                            var p = ProjectileUtils.CreateProjectile(ProjectileType.SpendEmerald,
                                global::Base.Utils.ScreenPositionUtils.CalculateGoldIndicatorPositionScreen(), targetPosition,
                                d.GameOrSimContext as GameContext);
                            onCreatedParticleF(ii);
                            return ProjectileUtils.WaitUntilFinished(p);
                        }), new TriggerSoundAction(new SoundTrigger("coinCling", 1f + r.Range(-0.1f, 0.1f))))
                    );
                }

                yield return ActionService.CreateStaggeredParallelAction(actions, 1);
            }
        }
    }
}
