/*
 * Ranged weapon with a fixed attack of 2. On a hit, it yields the base hit actions, applies poison
 * equal to 2 plus the quality modifier to the target, and then requests a poison trigger
 * TriggerTimes times. Poison and TriggerTimes supply both the description placeholders and the hit
 * behavior, so the text and the effect come from the same values.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Utils;
using Core.Action;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Bow that poisons what it hits and then lets poison take effect.
    /// </summary>
    public class PoisonBowCardBehavior : BasicWeaponCardBehavior
    {
        public override AttackType GetAttackType() => AttackType.Ranged;

        /// <summary>
        /// Example: quality 0 gives 2 poison, and quality 2 gives 4.
        /// </summary>
        public int Poison(int quality) => 2 + quality;

        /// <summary>
        /// Sets the loop count for trigger requests in OnAttackHits, and is also exposed as a
        /// description placeholder.
        /// </summary>
        public int TriggerTimes => 1;

        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Ranged[/b], apply [b]{poison} Poison[/b], [b]Poison[/b] triggers";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("poison", Poison(quality));
            yield return ("triggerTimes", TriggerTimes);
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Ranged;
            yield return KeywordID.Poison;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Bow;
            yield return CardTag.Ranged;
            yield return CardTag.Poison;
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context, AttackType attackType)
        {
            // Base hit actions come first, then the poison, then the trigger requests, so the new
            // poison is queued before anything asks it to trigger.
            foreach (var action in base.OnAttackHits(hero, weapon, target, context, attackType)) yield return action;
            // Poison is applied only when the target has an ID, but the trigger requests below are
            // yielded either way.
            if (target.hasID) yield return new ApplyPoisonAction(target.iD.value, Poison(weapon.card.data.QualityModifier));
            for (var i = 0; i < TriggerTimes; i++) yield return new TryToTriggerPoisonAction();
        }
    }
}
