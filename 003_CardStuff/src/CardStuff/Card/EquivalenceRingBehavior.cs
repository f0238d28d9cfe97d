/*
 * Trinket that watches for destroyed Prop cards. Activating it installs an action interceptor that
 * carries the ring's ID. Each AfterCardDestroyedPlaceholderAction for a Prop then makes the ring,
 * while it sits among the trinkets, activate, create a Magic Missile on the hero and deactivate.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Trinket: destroying a Prop prepares a Magic Missile.
    /// </summary>
    public class EquivalenceRingBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Destroy Prop[/b]: [b]prepare {magicMissile}[/b]";
        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield return ("magicMissile", CardNames.Generate(new CardDataID("magicMissile"))); }
        /// <summary>
        /// Only one copy of this trinket may be held.
        /// </summary>
        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.Prepare; }
        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) { yield return new CardDataID("magicMissile"); }

        protected override void OnActivate(IGameOrSimEntity card)
        {
            // Replaces the card's interceptor source with an array holding just this interceptor.
            card.ReplaceActionInterceptorSource(new IActionInterceptor[] { new Interceptor(card.iD.value) });
        }

        public class Interceptor : IActionInterceptor
        {
            public readonly EntityID cardID;

            public Interceptor(EntityID cardID)
            {
                this.cardID = cardID;
            }

            /// <summary>
            /// Only destroy placeholders whose card type is Prop pass through to OnEndAction.
            /// </summary>
            public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) =>
                a is AfterCardDestroyedPlaceholderAction d && d.cardType == CardType.Prop;

            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
            {
                // A ring outside the trinket area yields nothing, even when a Prop is destroyed.
                if (!self.hasCardArea || self.cardArea.Area != CardArea.Trinkets) yield break;
                // Activate and deactivate bracket the missile's creation, using the stored ID
                // rather than self.
                yield return new ActivateCardAction(cardID);
                yield return new CreateCardOnHeroAction(new CardDataID("magicMissile"));
                yield return new DeactivateCardAction(cardID);
            }
        }
    }
}
