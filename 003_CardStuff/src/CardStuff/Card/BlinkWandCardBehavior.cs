/*
 * Defines a ranged weapon with a base attack of 2 that grows after every hero teleport while it
 * sits in the weapon slot. OnCreate attaches the nested Interceptor to the card. The interceptor
 * reacts to the after-teleport placeholder and ignores teleports by other entities and teleports
 * while the wand is not equipped. Otherwise it raises the wand's attack by AttackGain of its
 * quality.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Ranged wand that gains attack whenever the hero teleports while it is equipped.
    /// </summary>
    public class BlinkWandCardBehavior : BasicWeaponCardBehavior
    {
        /// <summary>
        /// Quality 0 adds 3 attack per teleport, and quality 1 adds 4.
        /// </summary>
        public int AttackGain(int quality) => 3 + quality;

        public override AttackType GetAttackType() => AttackType.Ranged;

        /// <summary>
        /// Fixed starting attack, independent of quality; teleport gains stack on top.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Ranged[/b], +{attackGain} Attack when the Hero [b]teleports[/b]";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("attackGain", AttackGain(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Ranged;
            yield return KeywordID.TeleportCharge;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Ranged;
        }

        /// <summary>
        /// Needs the Teleport tag, which BlinkPotion provides.
        /// </summary>
        public override IEnumerable<CardTag> RequiresTags()
        {
            yield return CardTag.Teleport;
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
                return a is AfterTeleportPlaceholderAction;
            }

            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
            {
                // Only the hero's teleport counts, and only while the wand is equipped.
                var hero = context.GameOrSimContext.HeroEntity;
                // The cast re-checks the prefiltered type so it can read which entity moved. When
                // there is no hero entity, nothing is produced.
                if (!(a is AfterTeleportPlaceholderAction t) || hero == null || !t.EntityID.Equals(hero.iD.value)) yield break;
                if (!self.hasCardArea || self.cardArea.Area != CardArea.HeroGearWeapon) yield break;
                var behavior = CardRepository.GenerateCardBehaviorFromData(self.card.data) as BlinkWandCardBehavior;
                yield return new IncreaseAttackAction(cardID, behavior.AttackGain(self.card.data.QualityModifier));
            }
        }
    }
}
