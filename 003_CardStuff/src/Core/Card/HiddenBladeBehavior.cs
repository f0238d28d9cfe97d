/*
 * A Weapon card whose attack gives the hero a quick turn and plays the quick-attack animation, and
 * which moves from the hero's draw pile into gear when sleep is applied. OnCreate attaches an
 * Interceptor that holds the card's own ID. Its Prefilter accepts only a SleepAction with a
 * positive change. Its OnEndAction then requests the equip only when a hero exists, the hero has a
 * board location, and the blade sits in HeroDrawPile.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using Core.Action;

namespace Core.Card
{
    /// <summary>
    /// Quick-attacking blade that leaves the draw pile for the hero's gear whenever something is
    /// put to sleep.
    /// </summary>
    public class HiddenBladeBehavior : BasicWeaponCardBehavior
    {
        public override bool IsQuickAttack => true;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Quick Attack[/b], is [b]equipped[/b] from the Deck when [b]Sleep[/b] is applied";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.QuickAttack;
            yield return KeywordID.Equip;
            yield return KeywordID.Sleep;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> RequiresTags()
        {
            yield return CardStuff.Utils.CardTag.Sleep;
        }

        public override IEnumerable<IActionData> OnPreAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context)
        {
            // The base weapon's pre-attack actions are yielded first, so the quick turn and the
            // animation come after them.
            foreach (var action in base.OnPreAttack(hero, weapon, target, context))
                yield return action;
            yield return new SetQuickTurnAction(true);
            yield return new TriggerAnimationAction(hero.iD.value, new AnimationTrigger("quickAttack"));
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            // The card's ID is captured at creation because the later equip request names the card
            // by ID.
            e.AddActionInterceptorSource(new IActionInterceptor[] { new Interceptor(e.iD.value) });
        }

        /// <summary>
        /// Attack is 3 plus quality: 3 at quality 0, 5 at quality 2.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 3 + card.card.data.QualityModifier;

        public class Interceptor : IActionInterceptor
        {
            public readonly EntityID cardID;

            public Interceptor(EntityID cardID)
            {
                this.cardID = cardID;
            }

            public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
            {
                // Sleep that lowers the value or leaves it unchanged never triggers an equip. The
                // sleep target is not checked, so sleep on the hero or on a monster counts the
                // same.
                return a is SleepAction s && s.change > 0;
            }

            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
            {
                var hero = context.GameOrSimContext.HeroEntity;
                // Only a blade waiting in the draw pile while the hero is in a room is equipped.
                if (hero == null || !hero.hasBoardLocation || !self.hasCardArea || self.cardArea.Area != CardArea.HeroDrawPile)
                    yield break;
                yield return new RequestEquipCardAction(cardID);
            }
        }
    }
}
