/*
 * Defines a quick-attack weapon whose use count grows each time a Scroll is cast. OnCreate
 * attaches an interceptor carrying the card's own ID. Its Prefilter accepts only
 * CastScrollPlaceholderAction. When such an action ends, OnEndAction raises the card's sticky
 * offset by one, but only while the card sits in the hero's weapon slot or lies face up on the
 * board. The behavior also marks attacks as quick by setting a quick turn after the base
 * pre-attack actions.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Utils;
using Entitas;
using Base.Card;

namespace Core.Card
{
    /// <summary>
    /// One instance is created per dagger entity in OnCreate. cardID is the entity whose sticky
    /// offset is raised.
    /// </summary>
    public class InfusedDaggerActionInterceptor : IActionInterceptor
    {
        public readonly EntityID cardID;

        public InfusedDaggerActionInterceptor(EntityID cardID)
        {
            this.cardID = cardID;
        }

        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            // Returns true only for a Scroll cast. Every other action yields false.
            return a is CastScrollPlaceholderAction;
        }

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            // Only counts when the dagger is in the weapon pile, or flipped face up on the
            // board. Otherwise casting a Scroll does nothing.
            if (self.hasCardArea && (self.cardArea.Area == CardArea.HeroGearWeapon || (self.cardArea.Area == CardArea.Board && self.isCardFlipped)))
            {
                // Raises the sticky offset by one for each Scroll cast that happens while the
                // condition above holds.
                yield return new ModifyStickyOffsetAction(
                    this.cardID,
                    1);
                yield return new TriggerSoundAction(new SoundTrigger("heroUpgrade"));
                yield return new TriggerAnimationAction(
                    self.iD.value,
                    new AnimationTrigger("upgrade"));
            }
        }
    }

    public class InfusedDaggerCardBehavior : BasicWeaponCardBehavior, IActiveEffectCardBehavior
    {
        protected override int StickyBase(IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Example: quality 0 gives a base of 1, and quality 2 gives 3.
            return 1 + card.card.data.QualityModifier;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return
                @"[b]Quick Attack[/b]
+1 Use when a Scroll is cast";
        }

        public override IEnumerable<CardStuff.Card.KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CardStuff.Card.KeywordID.QuickAttack;
            yield return CardStuff.Card.KeywordID.MultipleWeaponUses;
            yield return CardStuff.Card.KeywordID.Scroll;
        }

        public override IEnumerable<CardTag> RequiresTags()
        {
            yield return CardTag.Scroll;
        }

        /// <summary>
        /// The base pre-attack actions run first, and then the quick turn is set and the quick
        /// attack animation plays on the hero.
        /// </summary>
        public override IEnumerable<IActionData> OnPreAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context)
        {
            foreach (var action in base.OnPreAttack(hero, weapon, target, context))
            {
                yield return action;
            }

            yield return new SetQuickTurnAction(true);

            yield return new TriggerAnimationAction(
                hero.iD.value,
                new AnimationTrigger("quickAttack"));
        }
        
        public override bool IsQuickAttack => true;

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            // Passes the entity's own ID, so cardID and the interceptor's self argument refer to
            // the same card.
            e.AddActionInterceptorSource(new IActionInterceptor[]
            {
                new InfusedDaggerActionInterceptor(e.iD.value),
            });
        }

        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            // The base attack is fixed at 2 for every quality.
            return 2;
        }
    }
}
