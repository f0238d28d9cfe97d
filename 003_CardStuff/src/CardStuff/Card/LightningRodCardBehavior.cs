/*
 * Contraption card with a fixed English description.
 */
using Action;
using Base.Card;
using Core.Card;
using System.Collections.Generic;

namespace CardStuff.Card
{
    public class LightningRodCardBehavior : BasicContraptionCardBehavior
    {

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return $"Conducts [b]Lightning[/b], [b]Lightning[/b] damage +1";
        }

        /// <summary>
        /// Activation yields a single action that destroys this card; nothing else is produced
        /// here.
        /// </summary>
        protected override IEnumerable<IActionData> OnActivate(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);
            yield break;
        }
    }
}
