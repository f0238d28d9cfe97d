/*
 * Flies one Objective projectile per unit from a start point to the winged key indicator and plays
 * an objective pop as each one lands; outside a GameContext it does nothing.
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
    public class AnimateObjectiveCollectionAction : SimpleAction
    {
        private readonly int amount;
        private readonly Vector2 startPosition;

        public AnimateObjectiveCollectionAction(int amount, Vector2 startPosition)
        {
            this.amount = amount;
            this.startPosition = startPosition;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext gc)
            {
                var actions = new List<IActionData>();
                for (var i = 0; i < amount; i++)
                {
                    // Every projectile is spawned up front in this loop. The queued sequences only
                    // wait for each one to finish and then play its sound, with no pitch
                    // variation.
                    var p = ProjectileUtils.CreateProjectile(ProjectileType.Objective,
                        startPosition, global::Base.Utils.ScreenPositionUtils.CalculateWingedKeyIndicatorPositionScreen(), 
                        context.GameOrSimContext as GameContext);
                    actions.Add(new SequenceAction(ProjectileUtils.WaitUntilFinished(p),
                        new TriggerSoundAction("objectivePop")));                    
                }
                // The parallel action is queued immediately on StackAlways; with an amount of 0 an
                // empty parallel action is still queued.
                ActionService.AddAction(gc, new ParallelAction(actions), ActionQueueName.StackAlways, immediate: true);
            }

            yield break;
        }
    }
}
