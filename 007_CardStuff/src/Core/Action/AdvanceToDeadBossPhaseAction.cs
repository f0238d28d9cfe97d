/*
 * Pushes every living boss with a phase straight to its last phase. Each such boss first plays an
 * objective-collection animation from its board position, or from its entity position when it is
 * off the board. Its phase is then set to its behavior's phase count; with 3 phases, the boss ends
 * at phase 3.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using Base.Utils;
using CardStuff;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Entitas;
using Godot;

namespace Core.Action;

public class AdvanceToDeadBossPhaseAction : SimpleAction
{
    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        // The list is built before looping, so changes made during the loop do not alter which
        // bosses are processed.
        var bosses = context.GameOrSimContext._GetAllCards()
            .Where(c => c.isBoss && c.hasBossPhase && c.hasHealth)
            .ToList();
        foreach (var boss in bosses)
        {
            var behavior = CardRepository.GenerateCardBehaviorFromData(boss.card.data) as BasicBossCardBehavior;
            var animateFromPosition = boss.hasBoardLocation
                ? ScreenPositionUtils.CalculateBoardPositionScreen(boss.boardLocation.location)
                : ((GameEntity)boss).position.value;
            yield return new AnimateObjectiveCollectionAction(1, animateFromPosition);

            boss.ReplaceBossPhase(behavior.NumPhases);
        }
    }
}
