/*
 * Gives every living boss card with a phase the chance to react to the hero retreating. It streams
 * each boss behavior's OnHeroRetreat actions, then always waits 60 ticks, even when no boss
 * qualified.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using CardStuff.Card;

namespace Core.Action;

public class BossesTauntComeBackAction : SimpleAction
{
    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        var taunters = context.GameOrSimContext._GetAllCards()
            .Where(c => c.hasCard && c.isBoss && c.hasBossPhase && c.hasHealth)
            .ToList();
        foreach (var entity in taunters)
        {
            var behavior = CardRepository.GenerateCardBehaviorFromData(entity.card.data) as IBossCardBehavior;
            // Bosses whose behavior does not implement IBossCardBehavior are skipped.
            if (behavior is not null)
            {
                foreach (var action in behavior.OnHeroRetreat(entity, context.GameOrSimContext))
                {
                    yield return action;
                }
            }
        }

        yield return new DelayAction(60);
    }
}
