/*
 * Quick-attack dagger with a fixed attack of 2. Before an attack, it adds the shared quick-turn
 * actions after the base pre-attack actions. On a hit, it applies poison equal to 2 plus the
 * quality modifier and then makes a single poison trigger request.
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
    /// Quick dagger that poisons what it hits and then lets poison take effect.
    /// </summary>
    public class PoisonedDaggerCardBehavior : BasicDaggerCardBehavior
    {
        public override bool IsQuickAttack => true;

        /// <summary>
        /// Example: quality 0 gives 2 poison, and quality 3 gives 5.
        /// </summary>
        public int Poison(int quality) => 2 + quality;

        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Quick Attack[/b], apply [b]{poison} Poison[/b], [b]Poison[/b] triggers";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("poison", Poison(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.QuickAttack;
            yield return KeywordID.Poison;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Dagger;
            yield return CardTag.Poison;
        }

        public override IEnumerable<IActionData> OnPreAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context)
        {
            foreach (var action in base.OnPreAttack(hero, weapon, target, context)) yield return action;
            // The class derives from BasicDaggerCardBehavior, so the quick-turn actions come from
            // BasicQuickWeaponCardBehavior's static helper and are placed after the dagger's own
            // pre-attack actions.
            foreach (var action in BasicQuickWeaponCardBehavior.QuickTurnActions(hero)) yield return action;
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context, AttackType attackType)
        {
            foreach (var action in base.OnAttackHits(hero, weapon, target, context, attackType)) yield return action;
            // Poison is applied only to a target with an ID, after the base hit actions.
            if (target.hasID) yield return new ApplyPoisonAction(target.iD.value, Poison(weapon.card.data.QualityModifier));
            // Exactly one trigger request is made per hit, whether or not poison was applied.
            yield return new TryToTriggerPoisonAction();
        }
    }
}
