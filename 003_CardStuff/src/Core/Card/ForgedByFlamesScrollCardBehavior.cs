/*
 * Scroll card that drops the hero's bottom weapon and then raises the top weapon's attack by an
 * amount that grows with card quality. OnCast only yields action objects for its caller to run,
 * and the same bonus formula feeds both the description placeholder and the cast.
 */
using Action;
using Core.Action;
using Core.Service;
using Entitas;
using System.Collections.Generic;

namespace Core.Card
{
    public class ForgedByFlamesScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// The bonus starts at 10 and rises by 3 per quality level, e.g. quality 2 gives 10 + 2 * 3
        /// = 16.
        /// </summary>
        private int AdditionalAttack(int quality)
        {
            return 10 + quality * 3;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Drop[/b] bottom Weapon, then top Weapon gets +{additionalAttack} Attack";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            // Fills the {additionalAttack} token in the English text, so the number shown matches
            // the one OnCast applies.
            yield return ("additionalAttack", AdditionalAttack(quality));
        }

        public override IEnumerable<CardStuff.Card.KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CardStuff.Card.KeywordID.Drop;
            yield return CardStuff.Card.KeywordID.Weapon;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            {
                var weapon = CombatService.GetBottomHeroWeapon(context);
                // With no bottom weapon nothing is dropped, but the top-weapon step below still
                // runs.
                if (weapon != null)
                {
                    yield return new RequestDropCardAction(weapon.iD.value, RequestDropReason.ForceDrop);
                }
            }

            {
                var weapon = CombatService.GetTopHeroWeapon(context);
                // Without a top weapon the card yields a fizzle for the hero instead of an attack
                // increase.
                if (weapon == null)
                {
                    yield return new FizzleAction(hero.iD.value);
                }
                else
                {
                    yield return new IncreaseAttackAction(weapon.iD.value, AdditionalAttack(card.card.data.QualityModifier));
                }
            }
        }
    }
}
