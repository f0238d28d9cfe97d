/*
 * A quick-activated shrine. Activating it marks the turn as quick and destroys the shrine's own
 * card. It then yields one flip for each board card that has a location and is still face down, in
 * board sort order.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Shrine that removes itself and flips every face-down card on the board.
    /// </summary>
    public class ShrineRevelationBehavior : BaseShrineBehavior
    {
        public override bool IsQuickActivate => true;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Quick Activated[/b]: remove, [b]flip[/b] all cards";
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.QuickInteract;
        }

        protected override IEnumerable<IActionData> OnActivate(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new SetQuickTurnAction(true);
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);
            // ToList takes a snapshot of the face-down cards before any flip is yielded, so flips
            // applied while the sequence is consumed cannot change the set being walked. Sorting
            // by index keeps the flip order the same on every run.
            foreach (var c in context._GetCardsWithCardArea(CardArea.Board).Where(c => c.hasBoardLocation && !c.isCardFlipped)
                         .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList())
            {
                yield return new FlipCardAction(c.iD.value);
            }
        }
    }
}
