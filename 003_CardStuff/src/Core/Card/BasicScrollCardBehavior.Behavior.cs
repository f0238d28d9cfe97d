/*
 * Carries out the deferred half of a slow-cast scroll. The scroll's cast actions are yielded
 * first. The card is then re-armed through its sticky count, destroyed if one-shot, or sent to
 * board removal. The after-cast hook runs last.
 */
using System;
using System.Collections.Generic;
using Action;
using CardStuff.Action;
using CardStuff.Base.Card;
using CardStuff.Card;
using Core.Action;
using Core.Service;
using Base.Board;
using Base.Card;
using CardStuff.Utils;
using Core.Utils;
using MoreLinq;

namespace Core.Card
{
    public abstract partial class BasicScrollCardBehavior
    {
        /// <summary>
        /// Yields nothing unless IsSlowCast is set, so scrolls that cast at once produce no actions
        /// here.
        /// </summary>
        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            if (IsSlowCast)
            {
                
                // The card is fetched by ID, and a null result ends the sequence without any
                // actions.
                var card = context._GetEntityWithID(cardID);
                if (card != null)
                {
                    // Location and quality are captured before OnCast and the removal actions, and
                    // these saved values are what OnAfterCast receives.
                    var lastBoardLocation = card.hasBoardLocation ? new BoardLocation?(card.boardLocation.location) : null;
                    var quality = card.card.data.QualityModifier;
                    foreach (var action in OnCast(hero, card, context))
                        yield return action;

                    // Example: with StickyBase 1 and offset 0, Sticky is 1, so the offset becomes
                    // -1. The next cast then sees Sticky 0 and the card leaves the board.
                    if (Sticky(card, context) > 0)
                    {
                        card.ReplaceStickyOffset(StickyOffset(card) - 1);
                        yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("re-use"));
                    }
                    else if (IsOneShot)
                    {
                        yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other);
                    }
                    else
                    {
                        yield return new TryToRemoveFromBoardAction(card.iD.value, RemoveFromBoardReason.CastScroll);
                    }
                    
                    foreach (var action in OnAfterCast(hero, cardID, quality, context, lastBoardLocation))
                        yield return action;
                }
            }
        }

        /// <summary>
        /// Default hook that yields nothing. Subclasses get the card's ID, quality and prior
        /// location rather than the entity.
        /// </summary>
        public virtual IEnumerable<IActionData> OnAfterCast(IGameOrSimEntity hero, EntityID cardID, int qualityModifier, IGameOrSimContext context, BoardLocation? lastBoardLocation)
        {
            yield break;
        }
    }
}
