/*
 * Shrine card that raises the hero's maximum HP by Raise (3) and then destroys itself. Raise feeds
 * both the action and the description's {raiseHP} placeholder, so text and effect change together.
 */
using Action;
using Base;
using Base.Board;
using Base.Utils;
using Core.Action;
using System.Collections.Generic;

namespace CardStuff.Card
{
    public class FountainOfVitalityBehavior : BaseShrineBehavior
    {

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            // The doubled braces emit a literal {raiseHP} placeholder.
            return $"[b]Raise Max HP by {{raiseHP}}[/b]";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("raiseHP", Raise);
        }

        private int Raise { get { return 3; } }

        protected override IEnumerable<IActionData> OnActivate(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new IncreaseMaxHealthTargetAction(hero.iD.value, Raise);
            // A delay of 30 separates the increase from the card's destruction.
            yield return new DelayAction(30);

            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);
            yield break;
        }
    }
}
