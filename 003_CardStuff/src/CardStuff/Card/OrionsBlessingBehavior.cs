/*
 * An aura card that adds no buffs but registers an interceptor watching equip requests. Suppose a
 * Bow ends up in the weapon gear area while the aura is face-up on the board. The interceptor then
 * activates the aura and adds one use to the bow through its sticky offset. At low quality it also
 * lowers the bow's attack, and finally it deactivates the aura.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Aura: while it is flipped on the board, every Bow the hero equips gains a use and loses
    /// some attack.
    /// </summary>
    public class OrionsBlessingBehavior : BasicAuraCardBehavior
    {
        /// <summary>
        /// Capped at zero: quality 0 gives -2, quality 1 gives -1, and quality 2 or more gives 0.
        /// </summary>
        public int AttackReduction(int quality) => Math.Min(0, quality - 2);

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Equip Bow[/b]: it gets +1 Use and {attackReduction} Attack";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("attackReduction", AttackReduction(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.MultipleWeaponUses;
        }

        public override IEnumerable<CardTag> RequiresTags()
        {
            yield return CardTag.Bow;
        }

        /// <summary>
        /// Yields nothing, so the aura's whole effect comes from the interceptor.
        /// </summary>
        protected override IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            e.AddActionInterceptorSource(new IActionInterceptor[] { new Interceptor(e.iD.value) });
        }

        public class Interceptor : IActionInterceptor
        {
            public readonly EntityID cardID;

            public Interceptor(EntityID cardID)
            {
                this.cardID = cardID;
            }

            public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
            {
                // Only equip requests reach OnEndAction.
                return a is RequestEquipCardAction;
            }

            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
            {
                // Only a flipped aura on the board blesses the Bow.
                if (!(a is RequestEquipCardAction ra) || !self.hasCardArea || self.cardArea.Area != CardArea.Board || !self.isCardFlipped) yield break;
                // This runs after the equip request ends, so the equipped card is checked for
                // being in the weapon gear area and for having the Bow tag among its provided
                // tags.
                var bow = context.GameOrSimContext._GetEntityWithID(ra.CardID);
                if (bow == null || !bow.hasCardArea || bow.cardArea.Area != CardArea.HeroGearWeapon) yield break;
                if (!bow.card.data.GetProvidedTags().Contains(CardTag.Bow)) yield break;
                // The interceptor keeps only the card ID, so the behavior is rebuilt from the
                // aura's data to read its quality-based reduction.
                var behavior = CardRepository.GenerateCardBehaviorFromData(self.card.data) as OrionsBlessingBehavior;
                yield return new ActivateCardAction(cardID);
                yield return new ModifyStickyOffsetAction(bow.iD.value, 1);
                var reduction = behavior.AttackReduction(self.card.data.QualityModifier);
                // A reduction of zero yields no attack change; only the extra use is given.
                if (reduction < 0) yield return new IncreaseAttackAction(bow.iD.value, reduction, false);
                yield return new DeactivateCardAction(cardID);
            }
        }
    }
}
