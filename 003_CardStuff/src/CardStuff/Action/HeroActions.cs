/*
 * Drives boss cards when the hero retreats and when bosses are pushed to their final phase count.
 * Both actions snapshot the matching boss cards into a list before yielding anything, so actions
 * that change cards along the way do not disturb the loop.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Utils;
using CardStuff.Card;
using Godot;

namespace CardStuff.Action {
    public class BossesTauntComeBackAction : SimpleAction  {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var bosses = context.GameOrSimContext._GetAllCards().Where(c => c.hasCard && c.isBoss && c.hasBossPhase && c.hasHealth).ToList();
            foreach (IGameOrSimEntity boss in bosses) {
                // Bosses whose behavior is not an IBossCardBehavior are skipped. The others'
                // retreat actions are yielded in order, and a single DelayAction(60) ends the
                // whole action.
                if (CardRepository.GenerateCardBehaviorFromData(boss.card.data) is IBossCardBehavior behavior) {
                    foreach (var a in behavior.OnHeroRetreat(boss, context.GameOrSimContext)) {
                        yield return a;
                    }
                }
            }
            yield return new DelayAction(60);
        }
    }

    public class AdvanceToDeadBossPhaseAction : SimpleAction {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var bosses = context.GameOrSimContext._GetAllCards().Where(c =>c.isBoss && c.hasBossPhase && c.hasHealth).ToList();
            foreach (IGameOrSimEntity boss in bosses) {
                var behavior = CardRepository.GenerateCardBehaviorFromData(boss.card.data) as BasicBossCardBehavior;
                // A boss on the board uses its screen board position; any other boss falls back to
                // its entity position.
                Vector2 bossPosition = boss.hasBoardLocation
                        ? ScreenPositionUtils.CalculateBoardPositionScreen(boss.boardLocation.location)
                        : (boss as GameEntity).position.value;

                yield return new AnimateObjectiveCollectionAction(1, bossPosition);
                // Sets the phase to NumPhases after the collection animation is yielded; that
                // animation returns at once because it queues its projectile elsewhere.
                boss.ReplaceBossPhase(behavior.NumPhases);
            }
        }
    }
}
