/*
 * Animates currency as projectiles flying between a board position and the screen indicators. The
 * two collect actions fire one projectile per unit from a start point to the winged-key or gold
 * indicator, each followed by a sound once it lands. They push the group onto the ExtraProjectiles
 * queue so they finish at once. The spend action runs the other way, from the gold indicator to a
 * target, creating its projectiles lazily and yielding them so the caller waits. All three do
 * nothing outside a GameContext.
 */
using System.Collections.Generic;
using Action;
using Base.Utils;
using CardStuff.Utils;
using Core.Action;
using Godot;

namespace CardStuff.Action {
    public class AnimateObjectiveCollectionAction : SimpleAction {
        private readonly int amount;
        private readonly Vector2 startPosition;

        public AnimateObjectiveCollectionAction(int amount, Vector2 startPosition) {
            this.amount = amount;
            this.startPosition = startPosition;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            if (context.GameOrSimContext is GameContext gameContext) {
                var projectileCreations = new List<IActionData>();
                // An amount of 0 or less creates no projectiles, but an empty ParallelAction is
                // still queued.
                for (int i = 0; i < this.amount; i++) {
                    GameEntity projectile = ProjectileUtils.CreateProjectile(ProjectileType.Objective, this.startPosition,
                            ScreenPositionUtils.CalculateWingedKeyIndicatorPositionScreen(), context.GameOrSimContext as GameContext);

                    // Each projectile gets its own sequence, so its sound follows that
                    // projectile's landing rather than the whole group's.
                    projectileCreations.Add(new SequenceAction(ProjectileUtils.WaitUntilFinished(projectile),
                            new TriggerSoundAction("objectivePop")));
                }

                // Queued on the ExtraProjectiles queue instead of yielded, so this action finishes at
                // once and does not wait for the projectiles.
                ActionService.AddAction(gameContext, gameContext, new ParallelAction(projectileCreations), ActionQueueName.ExtraProjectiles);
            }

            yield break;
        }
    }

    public class AnimateEmeraldsCollectionAction : SimpleAction {
        private readonly int amount;
        private readonly Vector2 startPosition;

        public AnimateEmeraldsCollectionAction(int amount, Vector2 startPosition) {
            this.amount = amount;
            this.startPosition = startPosition;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            if (context.GameOrSimContext is GameContext gameContext) {
                var projectileCreations = new List<IActionData>();
                // A new generator with a fixed seed is made on every call, and its offsets are
                // drawn here while the list is built, not when the sound runs.
                var seedTwo = new MyRandom(0);
                for (int i = 0; i < this.amount; i++) {
                    GameEntity projectile = ProjectileUtils.CreateProjectile(ProjectileType.EmeraldCollect,
                            this.startPosition, ScreenPositionUtils.CalculateGoldIndicatorPositionScreen(), context.GameOrSimContext as GameContext);

                    // The second SoundTrigger value is 1.0 plus an offset from Range(-0.1, 0.1);
                    // for example, an offset of 0.05 gives 1.05.
                    projectileCreations.Add(new SequenceAction(ProjectileUtils.WaitUntilFinished(projectile),
                            new TriggerSoundAction(new SoundTrigger("coinCling", 1.0f + seedTwo.Range(-0.1f, 0.1f)))));
                }

                ActionService.AddAction(gameContext, gameContext, new ParallelAction(projectileCreations), ActionQueueName.ExtraProjectiles);
            }

            yield break;
        }
    }


    /// <summary>
    /// onCreatedParticleF is called with each projectile's index, 0 up to amount - 1, right after
    /// that projectile is created.
    /// </summary>
    public class AnimateSpendEmeraldsAction : SimpleAction {
        private readonly int amount;
        private readonly Vector2 targetPosition;
        private readonly global::System.Action<int> onCreatedParticleF;

        public AnimateSpendEmeraldsAction(int amount, Vector2 targetPosition, global::System.Action<int> onCreatedParticleF) {
            this.amount = amount;
            this.targetPosition = targetPosition;
            this.onCreatedParticleF = onCreatedParticleF;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            if (context.GameOrSimContext is GameContext) {
                var projectileCreations = new List<IActionData>();
                var seedTwo = new MyRandom(0);
                for (int i = 0; i < this.amount; i++) {
                    // Copies the loop index so each lambda keeps its own value; the shared loop
                    // variable would read as amount in every callback that runs after the loop
                    // ends.
                    int t = i;
                    projectileCreations.Add(new SequenceAction(
                            new WrapperAction((d, payload) => {
                                GameEntity projectile = ProjectileUtils.CreateProjectile(ProjectileType.EmeraldSpend,
                                        ScreenPositionUtils.CalculateGoldIndicatorPositionScreen(), this.targetPosition,
                                        d.GameOrSimContext as GameContext);
                                this.onCreatedParticleF(t);
                                return ProjectileUtils.WaitUntilFinished(projectile);
                            }),
                            new TriggerSoundAction(new SoundTrigger("coinCling", 1.0f + seedTwo.Range(-0.1f, 0.1f)))));
                }

                // Yielded rather than queued, so the caller waits on it, unlike the collect
                // actions.
                yield return ActionService.CreateStaggeredParallelAction(projectileCreations, 1);
            }
        }
    }
}
