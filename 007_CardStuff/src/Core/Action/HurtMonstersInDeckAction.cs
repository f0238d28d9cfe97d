/*
 * Hurts at most three enemy cards from the dungeon deck. They are taken in pile order, and a card
 * with no pile index is treated as index 0. For indices 4, 0, 2, 1, 3 the cards at 0, 1 and 2 are
 * hit. Each hit is followed by a 10-tick delay, and all hits run as one sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Action;

namespace Core.Action;

public class HurtMonstersInDeckAction : SimpleAction
{
    private readonly int damage;
    private readonly HurtSource source;
    
    public HurtMonstersInDeckAction(int damage, HurtSource source)
    {
        this.damage = damage;
        this.source = source;
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        var monstersInDeck = context.GameOrSimContext._GetEnemyCardsInDungeonDeck()
            .OrderBy(c => c.hasCardInPileIndex ? c.cardInPileIndex.index : 0)
            .ToList();
        // An empty deck yields no action at all.
        if (monstersInDeck.Count > 0)
        {
            var maxHurtCount = 3;
            var hurtActions = monstersInDeck.Take(maxHurtCount).Select(e => new SequenceAction(
                new HurtTargetAction(e.iD.value, damage, source, HurtType.Regular),
                new DelayAction(10)))
                .ToArray();
            yield return new SequenceAction(hurtActions);
        }
    }
}
