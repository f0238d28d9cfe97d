/*
 * Runs one poison round over the board. When SpreadingPlagueBuff is active, the round also covers
 * cards in the pile. Each eligible card with poison above zero takes one hit and loses one poison,
 * and its poison is removed when it reaches zero. The hero's trigger animation plays before the
 * first eligible card, and the placeholder marker is yielded only if some card was eligible.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using Entitas;

namespace Core.Action;

public class TryToTriggerPoisonAction : SimpleAction
{
    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        // Board cards are processed in board sort order, and pile cards follow in pile-index
        // order.
        IEnumerable<IGameOrSimEntity> cards = context.GameOrSimContext._GetAllCards()
            .Where(c => c.hasBoardLocation)
            .OrderBy(c => c.boardLocation.location.GetSortIndex());
        
        if (context.GameOrSimContext.FilterBuffs<SpreadingPlagueBuff>().Any())
        {
            cards = cards.Concat(context.GameOrSimContext._GetCardsWithCardArea(CardArea.Pile)
                .OrderBy(c => c.hasCardInPileIndex ? c.cardInPileIndex.index : 0));
        }

        var atLeastOnce = false;
        foreach (var card in cards)
        {
            // Face-down board cards are skipped, but pile cards are eligible whether or not they
            // are flipped.
            if (!card.hasPoison
                || !card.hasHealth
                || (!card.isCardFlipped && card.hasBoardLocation))
                continue;
            
            if (!atLeastOnce)
            {
                if (context.GameOrSimContext.HeroEntity != null)
                {
                    yield return new TriggerAnimationAction(context.GameOrSimContext.HeroEntity.iD.value, new AnimationTrigger("triggerPoison"));
                }
                atLeastOnce = true;
            }

            // Read before the hit, so the new count is always the old count minus one: 3 becomes
            // 2, 1 removes the poison, and 0 removes it with no hit.
            var curPoison = card.poison.value;
            if (curPoison > 0)
            {
                var damage = 1;
                // While the hero has stealth, every AssassinsBaubleBuff adds its modifier to the
                // base 1 damage.
                if (context.GameOrSimContext.HeroEntity?.hasStealth == true)
                {
                    damage += context.GameOrSimContext.FilterBuffs<AssassinsBaubleBuff>().Select(b => b.Modifier).Sum();
                }
                yield return new HurtTargetAction(card.iD.value, damage, HurtSource.Poison, HurtType.Poison, true);
                yield return new DelayAction(10);
                curPoison -= 1;
            }

            // Poison is checked again before writing the new value, so a card whose poison is
            // already gone is left alone.
            if (card != null && card.hasPoison)
            {
                if (curPoison <= 0)
                {
                    card.RemovePoison();
                }
                else
                {
                    card.ReplacePoison(curPoison);
                }
            }
        }

        if (atLeastOnce)
        {
            yield return new PoisonTriggeredPlaceholderAction();
        }
    }
}
