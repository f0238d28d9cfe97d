/*
 * An equipped trinket that reacts to failed Exerts. Activating the card installs an interceptor
 * bound to the card's ID. The interceptor lets only FailedExertPlaceholderAction through its
 * prefilter. When such an action ends and the card sits in the trinket area, it queues three
 * actions in order: activate the card, create a Mana Orb on the hero, then deactivate the card.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Trinket: a failed Exert equips a Mana Orb.
    /// </summary>
    public class PhoenixCharmTrinketCardBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Equip[/b] a [b]{manaOrb}[/b] when [b]Exert[/b] fails";
        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield return ("manaOrb", CardNames.Generate(new CardDataID("manaOrb"))); }
        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.ExertX; }
        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) { yield return new CardDataID("manaOrb"); }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.Exert; }

        protected override void OnActivate(IGameOrSimEntity card)
        {
            // The interceptor is set through Replace rather than Add, and it carries the trinket's
            // own ID for the actions it later yields.
            card.ReplaceActionInterceptorSource(new IActionInterceptor[] { new PhoenixCharmActionInterceptor(card.iD.value) });
        }
    }

    public class PhoenixCharmActionInterceptor : IActionInterceptor
    {
        /// <summary>
        /// The owning trinket's ID, used to activate and deactivate that card around the Mana Orb
        /// creation.
        /// </summary>
        public readonly EntityID cardID;

        public PhoenixCharmActionInterceptor(EntityID cardID)
        {
            this.cardID = cardID;
        }

        /// <summary>
        /// Only failed-Exert placeholders reach OnEndAction; every other action is ignored.
        /// </summary>
        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) => a is FailedExertPlaceholderAction;

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            // A trinket that has no card area, or whose area is anything but Trinkets, gives
            // nothing.
            if (!self.hasCardArea || self.cardArea.Area != CardArea.Trinkets) yield break;
            // Activation and deactivation bracket the orb creation, so the trinket shows as active
            // while it fires.
            yield return new ActivateCardAction(cardID);
            yield return new CreateCardOnHeroAction(new CardDataID("manaOrb"));
            yield return new DeactivateCardAction(cardID);
        }
    }
}
