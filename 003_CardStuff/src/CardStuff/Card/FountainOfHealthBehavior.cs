/*
 * Shrine card that heals the hero by 9 and then destroys itself. The description's {heal}
 * placeholder is filled with the same 9, so both literals must change together.
 */
using Action;
using Base;
using Base.Board;
using Base.Utils;
using Core.Action;
using System.Collections.Generic;

namespace CardStuff.Card
{
    public class FountainOfHealthBehavior : BaseShrineBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            // The doubled braces emit a literal {heal}, which is later filled from the "heal"
            // entry of the static placeholders.
            return $"[b]Heal {{heal}}[/b]";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("heal", 9);
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Heal;
        }


        protected override IEnumerable<IActionData> OnActivate(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new HealTargetAction(hero.iD.value, 9, true);
            // A delay of 30 separates the heal from the card's destruction.
            yield return new DelayAction(30);

            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);

            yield break;
        }
    }
}
