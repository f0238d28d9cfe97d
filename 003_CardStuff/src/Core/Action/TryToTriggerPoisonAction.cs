/*
 * Applies one poison tick, in board sort order, to every face-up board card that has health and
 * poison. The first such card makes the hero play a poison animation. Each card with positive
 * poison takes poison damage and loses one stack, and the component is removed once the count
 * reaches zero. If any card qualified, a poison-triggered marker is queued at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Utils;
using CardStuff;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Card;

namespace Core.Action
{
    public class TryToTriggerPoisonAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // The card list comes from whichever context is active, game or simulation, and is
            // filtered to cards on the board.
            var allCards = context.GameOrSimContext.ContextAware<IGameOrSimEntity[]>(
                ga => ga.GetGroup(GameMatcher.AllOf(GameMatcher.Card)).GetEntities(),
                sa => sa.GetGroup(SimMatcher.AllOf(SimMatcher.Card)).GetEntities())
                .Where(c => c.hasBoardLocation).OrderBy(c => c.boardLocation.location.GetSortIndex());

            var atLeastOnce = false;

            foreach (var card in allCards)
            {
                if (card.hasPoison && card.hasHealth && card.isCardFlipped)
                {
                    if (!atLeastOnce)
                    {
                        if (context.GameOrSimContext.HeroEntity != null)
                        {
                            yield return new TriggerAnimationAction(context.GameOrSimContext.HeroEntity.iD.value,
                                new AnimationTrigger("triggerPoison"));
                        }

                        atLeastOnce = true;
                    }

                    // The stack is read before the hit. For example, poison 3 deals one tick and
                    // is written back as 2, while poison 1 deals one tick and then the component
                    // is removed.
                    var curPoison = card.poison.value;

                    if (curPoison > 0)
                    {
                        var basepoison = 1;
                        if (context.GameOrSimContext.HeroEntity != null &&
                            context.GameOrSimContext.HeroEntity.hasStealth)
                        {
                            // With a stealthed hero and two bauble buffs whose modifiers are 1
                            // each, every tick deals 1 + 2 = 3 damage.
                            basepoison += context.GameOrSimContext.FilterBuffs<AssassinsBaubleBuff>().Select(b => b.Modifier).Sum();
                        }
                        yield return new HurtTargetAction(card.iD.value, basepoison, HurtSource.Poison,
                            HurtType.Poison, true);
                        yield return new DelayAction(10);
                        curPoison -= 1;
                    }

                    // The count is written back only if the card still has poison after the hurt
                    // and the delay. A card at 0 or below loses the component without taking any
                    // damage.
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
            }

            if (atLeastOnce)
            {
                // Queued once per tick after all cards are processed, however many were poisoned.
                yield return new PoisonTriggeredPlaceholderAction();
            }
        }
    }
}
