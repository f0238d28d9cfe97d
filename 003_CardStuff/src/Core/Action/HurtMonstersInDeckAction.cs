/*
 * Deals aura damage to enemy cards in the dungeon deck. At most the first three, ordered by pile
 * index, are hit, all inside one sequence with a 10-tick pause after each hit.
 */
using System.Collections.Generic;
using System.Linq;
using Action;

namespace Core.Action
{
    public class HurtMonstersInDeckAction : SimpleAction
    {
        private readonly int damage;

        public HurtMonstersInDeckAction(int damage)
        {
            this.damage = damage;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var monstersInDeck = context.GameOrSimContext._GetEnemyCardsInDungeonDeck()
                .OrderBy(c => c.hasCardInPileIndex ? c.cardInPileIndex.index : 0).ToList();
            if (monstersInDeck.Count > 0)
            {
                int count = 3;
                var attacks = monstersInDeck.Take(count).Select(e =>
                    new SequenceAction(new HurtTargetAction(e.iD.value, damage, HurtSource.Aura),
                        new DelayAction(10))).ToArray();
                
                // Each hit is followed by its own delay within one sequence, so the hits run one
                // after another. An empty deck yields nothing.
                yield return new SequenceAction(attacks);
            }
        }
    }
}
