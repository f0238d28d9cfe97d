/*
 * Defines a one-copy trinket that counts poison triggers and weakens every monster on the board on
 * each third one. Activation resets the trinket counter to 0 and installs the interceptor. The
 * interceptor reacts after each poison-trigger placeholder action while the charm is in the
 * trinket area, and bumps the stored count. Once the count reaches NumPoison, it gives each
 * monster -1 Attack, between activating and deactivating the charm.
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
    /// Trinket: every few times poison triggers, each monster on the board loses 1 attack. The
    /// trinket counter keeps the count.
    /// </summary>
    public class AugustinsCharmTrinketCardBehavior : BasicTrinketCardBehavior
    {
        /// <summary>
        /// Period of the effect; it also fills the {numPoison} placeholder.
        /// </summary>
        public int NumPoison => 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Every {numPoison}th time [b]Poison triggers[/b]: each Monster gets -1 Attack";
        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield return ("numPoison", NumPoison); }
        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.Poison; }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.Poison; }

        protected override void OnActivate(IGameOrSimEntity card)
        {
            // Reset on activation, so any count left on the card from before starts over at 0.
            card.ReplaceTrinketCounter(0);
            card.ReplaceActionInterceptorSource(new IActionInterceptor[] { new AugustinsCharmActionInterceptor(card.iD.value) });
        }
    }

    public class AugustinsCharmActionInterceptor : IActionInterceptor
    {
        public readonly EntityID cardID;

        public AugustinsCharmActionInterceptor(EntityID cardID)
        {
            this.cardID = cardID;
        }

        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) => a is PoisonTriggeredPlaceholderAction;

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            if (!self.hasCardArea || self.cardArea.Area != CardArea.Trinkets) yield break;
            var behavior = (AugustinsCharmTrinketCardBehavior)CardRepository.GenerateCardBehaviorFromData(self.card.data);
            // A missing counter is read as 0. Example: a stored 2 gives count 3, which is stored
            // back as 0 and reaches NumPoison, so the effect fires. A stored 0 gives 1, which is
            // kept as 1, and the method stops.
            var count = (self.hasTrinketCounter ? self.trinketCounter.counter : 0) + 1;
            // The count starts over each time the charm takes effect.
            self.ReplaceTrinketCounter(count % behavior.NumPoison);
            if (count < behavior.NumPoison) yield break;
            yield return new ActivateCardAction(cardID);
            foreach (var monster in context.GameOrSimContext._GetEnemyCardsOnBoard(true).ToList())
            {
                yield return new DisarmAction(monster.iD.value, 1);
            }
            yield return new DeactivateCardAction(cardID);
        }
    }
}
