/*
 * Overrides the hit without calling the base: damage starts from the hero's attack, is doubled
 * once for each Exert try that succeeds, and is then dealt as a single hurt action.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Utils;
using Core.Service;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Staff whose hit tries to Exert; each successful Exert multiplies the damage.
    /// </summary>
    public class ExertStaffCardBehavior : BasicWeaponCardBehavior
    {
        /// <summary>
        /// Passed to TryExert as the Exert amount, and shown in the text.
        /// </summary>
        public int Exert => 2;

        /// <summary>
        /// Always 2, whatever the quality.
        /// </summary>
        public int Multiplier(int quality) => 2;

        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 4 + card.card.data.QualityModifier;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Exert {exert}[/b]: {multiplier}x damage";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("exert", Exert);
            yield return ("multiplier", Multiplier(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.ExertX;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Staff;
            yield return CardTag.Exert;
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context, AttackType attackType)
        {
            // Starts from the hero's current attack value rather than this weapon's simple attack.
            var damage = hero.attackValue.value;
            // Each try is run before the next is read, so a later try sees the Focus the earlier
            // one spent.
            foreach ((var action, var success) in CombatService.TryExert(Exert, context))
            {
                yield return action;
                // With attack 5, one success gives 10 and two give 20; a failed try leaves damage
                // unchanged.
                if (success) damage *= Multiplier(weapon.card.data.QualityModifier);
            }
            // Only the final damage is dealt, after every try's action has been yielded.
            yield return CreateHurtTargetAction(target, damage, false, context);
        }
    }
}
