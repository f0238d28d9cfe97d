/*
 * Activating this contraption yields one DestroyCardAction for its own card, with reason Other.
 * Its flags are the same ones the revelation shrine uses when it removes itself.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// A wall that dissolves when the hero activates it.
    /// </summary>
    public class SimpleIllusoryWallBehavior : BasicContraptionCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Activated[/b]: dissolves";
        }

        protected override IEnumerable<IActionData> OnActivate(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);
        }
    }
}
