/*
 * Defines four mage arcana armor cards and the interceptor that one of them uses. Each card turns
 * board state into a sequence of actions, such as hurt, flip, create, modify defense or drop,
 * which the action system runs in the order they are yielded. The cards act through equip hooks,
 * or through an interceptor that fires after a given action ends. Every card's defense is a fixed
 * number plus the card's quality modifier. The hat and its interceptor share the hat's entity ID
 * and the public HP loss constant.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// Armor that, once equipped, hits every Prop on the board. Its defense is 2 plus quality, so
    /// quality 1 gives 3.
    /// </summary>
    public class VandalsCapeArmorCardBehavior : BasicMageArcana
    {
        /// <summary>
        /// Must match the 12 written into the description text, which uses no placeholder for it.
        /// </summary>
        const int Damage = 12;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Equip[/b]: deal [b]12 damage[/b] to each Prop";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.Prop;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Targets are non-hero board cards that have health, a board location and the Prop
            // type. They are sorted by board sort index so the hits come in a fixed order, and
            // ToList fixes the target set before the first hurt action is yielded.
            foreach (var prop in context._GetCardsWithCardArea(CardArea.Board)
                         .Where(c => !c.isHero && c.hasHealth && c.hasBoardLocation && CardUtils.GetCardType(c) == CardType.Prop)
                         .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList())
                yield return new HurtTargetAction(prop.iD.value, Damage, HurtSource.Armor);
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// The prepared copies are ethereal, so they leave with the room.
    /// </summary>
    public class SorcerersGlovesArmorCardBehavior : BasicMageArcana
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Equip[/b]: [b]flip[/b], then [b]prepare[/b] copies of 8-neighboring Spells";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.Prepare;
            yield return KeywordID.EightNeighbor;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> RequiresTags()
        {
            yield return CardStuff.Utils.CardTag.Spell;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // A hero off the board has no neighbours to read, so the equip does nothing.
            if (!hero.hasBoardLocation)
                yield break;
            // Each neighbouring card's behavior is built from its data and tested for being a
            // BasicSpellCardBehavior. The matches are then sorted by board sort index.
            var spells = BoardUtils.Get8Neighbors(hero.boardLocation.location)
                .SelectMany(l => context._GetCardsWithBoardLocation(l))
                .Where(c => c.hasCard && CardRepository.GenerateCardBehaviorFromData(c.card.data) is BasicSpellCardBehavior)
                .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList();
            // Face-down spells are flipped first. Copies are then made for every spell found,
            // whether it started face-down or face-up.
            foreach (var spell in spells.Where(s => !s.isCardFlipped))
                yield return new FlipCardAction(spell.iD.value);
            foreach (var spell in spells)
                yield return new CreateCardOnHeroAction(spell.card.data, false, null, true);
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// The exert spends the Focus of the arcanas already equipped; the boots gain it.
    /// </summary>
    public class TaxCollectorsBootsArmorCardBehavior : BasicMageArcana
    {
        const int Exert = 2;
        /// <summary>
        /// Quality 1 gives 4, the amount added to this card's defense modifier by a successful
        /// exert.
        /// </summary>
        int FocusGain(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Before [b]equip[/b]: [b]Exert {exert}[/b]: +{focusGain} Focus";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("exert", Exert);
            yield return ("focusGain", FocusGain(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.ExertX;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Exert;
        }

        public override IEnumerable<IActionData> OnBeforeEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Each action from TryExert is passed on unchanged. Only a pair marked successful adds
            // the Focus gain, so a failed exert leaves the boots at their base defense of 2 plus
            // quality.
            foreach (var (action, success) in CombatService.TryExert(Exert, context))
            {
                yield return action;
                if (success)
                    yield return new ModifyDefenseValueModifierAction(card.iD.value, FocusGain(card.card.data.QualityModifier));
            }
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;
    }

    public class ThinkersHatArmorCardBehavior : BasicMageArcana
    {
        /// <summary>
        /// Public so the interceptor, which holds no behavior instance, reads the same HP loss the
        /// description shows.
        /// </summary>
        public const int HPLoss = 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Monster attacks: [b]lose {hpLoss} HP[/b], [b]drop[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("hpLoss", HPLoss);
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Drop;
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            // The interceptor gets this card's own entity ID, which it later uses to activate,
            // deactivate and drop the card.
            e.AddActionInterceptorSource(new IActionInterceptor[] { new ThinkersHatActionInterceptor(e.iD.value) });
        }

        /// <summary>
        /// Quality 1 gives 6 defense.
        /// </summary>
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 5 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// Reacts after each enemy attack placeholder action finishes.
    /// </summary>
    public class ThinkersHatActionInterceptor : IActionInterceptor
    {
        public readonly EntityID cardID;

        public ThinkersHatActionInterceptor(EntityID cardID)
        {
            this.cardID = cardID;
        }

        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            // Runs before OnEndAction; every other action type is ignored.
            return a is BeforeEnemyAttackPlaceholderAction;
        }

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            var hero = context.GameOrSimContext.HeroEntity;
            // Only an equipped hat reacts.
            if (hero == null || !self.hasCardArea || self.cardArea.Area != CardArea.HeroGearArmor)
                yield break;
            // The hurt to the hero is wrapped in activate and deactivate on the hat. After that,
            // the hat is asked to drop with the Used reason.
            yield return new ActivateCardAction(cardID, true);
            yield return new HurtTargetAction(hero.iD.value, ThinkersHatArmorCardBehavior.HPLoss, HurtSource.Armor, HurtType.Regular, true);
            yield return new DeactivateCardAction(cardID);
            yield return new RequestDropCardAction(cardID, RequestDropReason.Used);
        }
    }
}
