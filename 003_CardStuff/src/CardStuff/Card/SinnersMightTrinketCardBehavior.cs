/*
 * A trinket that, once activated, installs an action interceptor keyed to its own card ID. The
 * interceptor reacts to atonement placeholders and to flips that turn a card up. For a flip, it
 * goes on only if the flipped entity is a Sin card. It then wraps 1 point of trinket damage to
 * each enemy on the board between activate and deactivate actions on the trinket.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Trinket: when a Sin is flipped up or atoned, every monster on the board takes 1 damage.
    /// </summary>
    public class SinnersMightTrinketCardBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "When a Sin is flipped or atoned, deal 1 damage to each Monster";
        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.Sin; }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.Sin; }

        protected override void OnActivate(IGameOrSimEntity card)
        {
            // Replace rather than add, so activating again leaves one interceptor instead of
            // stacking copies.
            card.ReplaceActionInterceptorSource(new IActionInterceptor[] { new SinnersMightTrinketActionInterceptor(card.iD.value) });
        }
    }

    public class SinnersMightTrinketActionInterceptor : IActionInterceptor
    {
        public readonly EntityID cardID;

        public SinnersMightTrinketActionInterceptor(EntityID cardID)
        {
            this.cardID = cardID;
        }

        /// <summary>
        /// Flips with flip set to false are dropped here. The Sin check waits for OnEndAction,
        /// which can look up the flipped entity.
        /// </summary>
        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) =>
            a is AtoneSinPlaceholderAction || a is FlipCardAction f && f.flip;

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            // The trinket does nothing unless it is in the trinket area.
            if (!self.hasCardArea || self.cardArea.Area != CardArea.Trinkets) yield break;
            if (a is FlipCardAction f)
            {
                var flipped = context.GameOrSimContext._GetEntityWithID(f.entityID);
                if (flipped == null || !flipped.hasCard || flipped.GetCardType() != CardType.Sin) yield break;
            }
            yield return new ActivateCardAction(cardID);
            // ToList takes a snapshot of the enemies before any hurt is applied, so monsters
            // killed by this damage do not disturb the loop.
            foreach (var monster in context.GameOrSimContext._GetEnemyCardsOnBoard(true).ToList())
            {
                yield return new HurtTargetAction(monster.iD.value, 1, HurtSource.Trinket);
            }
            yield return new DeactivateCardAction(cardID);
        }
    }
}
