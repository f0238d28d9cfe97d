/*
 * Base for scroll cards, whose subclasses supply OnCast. Interacting moves the hero next to the
 * card unless it is omni-cast. It also marks quick turns, plays the cast animation and sound, and
 * records a stat. A normal cast then runs OnCast at once, while a slow cast defers the same
 * sequence to OnSlowInteraction. After OnCast, the scroll spends a sticky charge and stays, is
 * destroyed if one-shot, or otherwise tries to leave the board. OnAfterCast then runs with data
 * captured before the cast. The sticky count is the overridable base plus the card's stickyOffset
 * component.
 */
using System;
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Service;
using Boolean = Base.Utils.Boolean;

namespace Core.Card
{
    /// <summary>
    /// A basic scroll card behavior. Must implement OnCast.
    /// </summary>
    public abstract class BasicScrollCardBehavior : IUpgradeableCardBehavior, ICardBehavior, ITaggedCardBehavior, IStickyCardBehavior, IFinalCardBehavior
    {
        /// <summary>
        /// Subclass cast effects. On both paths they run before the sticky, one-shot or removal
        /// step and before OnAfterCast.
        /// </summary>
        public abstract IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context);

        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";

        public virtual IEnumerable<(string, object)>
            GenerateStaticDescriptionPlaceholders(int quality, int loopIndex, string lang)
        {
            yield break;
        }

        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card,
            IGameOrSimContext context, string lang) =>
            null;

        public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Every scroll provides the Scroll tag unless an override drops it.
        /// </summary>
        public virtual IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Scroll;
        }

        public virtual IEnumerable<CardTag> RequiresTags()
        {
            yield break;
        }

        public virtual bool IsFinal => false;

        protected virtual int StickyBase(IGameOrSimEntity card, IGameOrSimContext context) => 0;

        /// <summary>
        /// Each reuse lowers the offset by one. With base 2 and no offset, the first cast leaves
        /// sticky at 1, the second at 0, and the third cast removes the card.
        /// </summary>
        public int Sticky(IGameOrSimEntity card, IGameOrSimContext context) => StickyBase(card, context) + StickyOffset(card);

        /// <summary>
        /// A missing offset component counts as 0. After the first reuse the component exists,
        /// holding a negative value.
        /// </summary>
        protected int StickyOffset(IGameOrSimEntity card) {
            if (!card.hasStickyOffset) return 0;
            return card.stickyOffset.offset;
        }
        public CardType CardType => CardType.Scroll;
        public InteractionType InteractionType => InteractionType.Cast;
        public CardGlowType CardGlowType => CardGlowType.Interact;

        public bool ImmuneToBeingRemovedFromBoard => false;

        /// <summary>
        /// Decides whether OnCast runs inside OnInteraction or later inside OnSlowInteraction.
        /// </summary>
        public virtual bool IsSlowCast { get; } = false;
        public virtual bool IsQuickCast { get; } = false;

        public virtual int MaxUpgrade => UpgradeableCardBehavior.GlobalMaxUpgrade;

        public virtual bool HasOmniCast { get; } = false;
        
        public virtual bool IsOneShot { get; } = false;

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        /// <summary>
        /// Omni-cast returns an empty array, so no path is needed. Without a reachableVia component
        /// it returns null. Otherwise it returns the stored smoothed 4-neighbor path.
        /// </summary>
        public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            if (HasOmniCast)
            {
                return new BoardLocation[]{};
            }

            if (!card.hasReachableVia)
            {
                return null;
            }

            return card.reachableVia.smoothed4NeighborPath;
        }
        
        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return false;
        }
        
        /// <summary>
        /// These steps are lazy. The scrollsCast stat is bumped only after the placeholder action
        /// has been pulled, and a slow cast stops right there.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            if (!HasOmniCast)
            {
                // Omni-cast scrolls are used without moving the hero next to them.
                yield return CombatService.MoveHeroNextToActions(hero, card);
            }

            if (IsQuickCast)
            {
                yield return new SetQuickTurnAction(true);
            }
            
            // The same cast animation serves all scrolls. The quick and slow flags pick the
            // variant.
            yield return new TriggerAnimationAction(hero.iD.value,
                new AnimationTrigger("cast", new Dictionary<string, object>()
                {
                    {"quick", IsQuickCast},
                    {"slow", IsSlowCast}
                }));
            yield return new TriggerSoundAction("cast");
            yield return new CastScrollPlaceholderAction();
            context.UpdateDungeonRunStats(old => old.Update("scrollsCast", 1));
            
            if (!IsSlowCast)
            {
                // The ID, location and quality are captured before OnCast, because OnAfterCast
                // receives them rather than the entity.
                var lastBoardLocation = card.hasBoardLocation ? card.boardLocation.location : (BoardLocation?)null;
                var cardID = card.iD.value;
                var quality = card.card.data.QualityModifier;
                foreach (var a in OnCast(hero, card, context))
                {
                    yield return a;
                }

                // The location is refreshed if the card is still on the board after OnCast.
                // Otherwise the pre-cast location is kept.
                lastBoardLocation = card.hasBoardLocation ? card.boardLocation.location : lastBoardLocation;
                // Exactly one outcome applies: a remaining sticky charge keeps the card, one-shot
                // destroys it, and anything else tries a normal removal.
                if (Sticky(card, context) > 0)
                {
                    card.ReplaceStickyOffset(StickyOffset(card) - 1);
                    yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("re-use"));
                } else if (IsOneShot)
                {
                    yield return new DestroyCardAction(card.iD.value);
                } else
                {
                    yield return new TryToRemoveFromBoardAction(card.iD.value, RemoveFromBoardReason.CastScroll);
                }

                foreach (var a in OnAfterCast(hero, cardID, quality, context, lastBoardLocation))
                {
                    yield return a;
                }
            }
        }
        
        public virtual IEnumerable<IActionData> OnAfterCast(IGameOrSimEntity hero, EntityID cardID, int qualityModifier, IGameOrSimContext context, BoardLocation? lastBoardLocation)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            if (IsSlowCast)
            {
                // The card is looked up again by ID. If no entity has it any more, nothing is cast
                // and nothing is yielded.
                var card = context._GetEntityWithID(cardID);
                if (card != null)
                {
                    // Unlike the immediate path, the location is not refreshed after OnCast.
                    var lastBoardLocation = card.hasBoardLocation ? card.boardLocation.location : (BoardLocation?)null;
                    var quality = card.card.data.QualityModifier;
                    foreach (var a in OnCast(hero, card, context))
                    {
                        yield return a;
                    }

                    if (Sticky(card, context) > 0)
                    {
                        card.ReplaceStickyOffset(StickyOffset(card) - 1);
                        yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("re-use"));
                    } else if (IsOneShot)
                    {
                        yield return new DestroyCardAction(card.iD.value);
                    } else
                    {
                        yield return new TryToRemoveFromBoardAction(card.iD.value, RemoveFromBoardReason.CastScroll);
                    }

                    foreach (var a in OnAfterCast(hero, cardID, quality, context, lastBoardLocation))
                    {
                        yield return a;
                    }
                }
            }
        }

        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context) =>
            null;

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context) =>
            null;

        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext gameOrSimContext, bool onMezzanine)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) =>
            null;

        /// <summary>
        /// Ethereal scrolls are destroyed, with reason EOR at end of round and Hp for any other
        /// reason. Non-ethereal scrolls return to the draw pile.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            if(card.isEthereal) {
                yield return new DestroyCardAction(card.iD.value, reason == RemoveFromBoardReason.EndOfRound ? DestroyCardReason.EOR : DestroyCardReason.Hp);
            } else {
                yield return new MoveCardToDrawPileAction(card.iD.value);
            }
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        /// <summary>
        /// Scrolls never request attention.
        /// </summary>
        public bool RequiresAttention(IGameOrSimEntity card) => false;
    }
}
