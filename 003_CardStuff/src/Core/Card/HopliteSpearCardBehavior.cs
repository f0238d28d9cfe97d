/*
 * A diagonal spear that gains one extra use each time a shield is equipped while it is held or
 * lies flipped on the board. On creation it registers an interceptor on its own entity. The
 * interceptor's prefilter passes only RequestEquipCardAction, and after such an action ends it
 * looks up the equipped card. If that card's behavior is a shield, it raises this spear's sticky
 * offset by one and plays a sound and animation. Because the base sticky value is zero, each
 * shield equip adds exactly one reuse before OnDropRequest drops the spear.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;

namespace Core.Card
{
    public class HopliteSpearCardBehavior : BasicWeaponCardBehavior
    {
        public override AttackType GetAttackType()
        {
            return AttackType.Diagonal;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Diagonal Attack[/b]\n+1 Use when a Shield is [b]equipped[/b]";
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.DiagonalAttack;
            yield return KeywordID.MultipleWeaponUses;
            yield return KeywordID.Equip;
        }

        public override IEnumerable<CardTag> RequiresTags()
        {
            yield return CardTag.Shield;
        }

        /// <summary>
        /// Simple attack value is 4 plus the quality modifier, so 5 at modifier 1.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            return 4 + card.card.data.QualityModifier;
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            e.AddActionInterceptorSource(new IActionInterceptor[] { new Interceptor(e.iD.value) });
        }

        public class Interceptor : IActionInterceptor
        {
            /// <summary>
            /// ID of the spear that owns this interceptor. The offset change targets this ID, while
            /// the animation targets self.
            /// </summary>
            public readonly EntityID cardID;

            public Interceptor(EntityID cardID)
            {
                this.cardID = cardID;
            }

            public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
            {
                return a is RequestEquipCardAction;
            }

            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self,
                ActionExecutionContext context)
            {
                if (a is RequestEquipCardAction ra)
                {
                    // Only acts while this card is in the weapon pile, or flipped on the board.
                    // Otherwise nothing happens.
                    if (!self.hasCardArea || self.cardArea.Area != CardArea.HeroGearWeapon &&
                        (self.cardArea.Area != CardArea.Board || !self.isCardFlipped))
                    {
                        yield break;
                    }

                    // The equipped card may no longer exist by the time the action ends; if it is
                    // missing, the handler stops.
                    var card = context.GameOrSimContext._GetEntityWithID(ra.CardID);
                    if (card == null)
                    {
                        yield break;
                    }

                    // A behavior is generated from the card's data only to test its type. Any
                    // subclass of BasicShieldCardBehavior passes the check.
                    var behavior = CardRepository.GenerateCardBehaviorFromData(card.card.data);
                    if (!(behavior is BasicShieldCardBehavior))
                    {
                        yield break;
                    }

                    yield return new ModifyStickyOffsetAction(cardID, 1);
                    yield return new TriggerSoundAction(new SoundTrigger("heroUpgrade"));
                    yield return new TriggerAnimationAction(self.iD.value, new AnimationTrigger("upgrade"));
                }
            }
        }
    }
}
