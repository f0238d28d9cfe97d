/*
 * Base behavior shared by scroll cards, with the effect supplied by each subclass through OnCast.
 * On interaction it moves the hero next to the card unless omni-cast, marks quick turns, plays the
 * cast animation and sound, and counts the scroll in run stats. For non-slow scrolls it then casts
 * and settles the card straight away; slow scrolls defer that step to OnSlowInteraction. The
 * sticky count is StickyBase plus a per-card offset, and each reuse lowers the offset by one.
 * Removal from the board sends the card to the draw pile, or destroys it if it is ethereal.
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
    public abstract partial class BasicScrollCardBehavior : IUpgradeableCardBehavior, ICardBehavior, ITaggedCardBehavior, IStickyCardBehavior, IFinalCardBehavior
    {
        /// <summary>
        /// Each subclass yields its spell's effects here. Both the immediate and the slow path call
        /// it before deciding the card's fate.
        /// </summary>
        public abstract IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "";
        }

        public virtual IEnumerable<ValueTuple<string, object>> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        /// <summary>
        /// Returns null rather than an empty sequence, and it cannot be overridden.
        /// </summary>
        public IEnumerable<ValueTuple<string, object>> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            return null;
        }

        public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<CardTag> ProvidesTags()
        {
            // Every scroll is tagged Scroll by default. Overrides that add tags need to yield it
            // again themselves.
            yield return CardTag.Scroll;
        }

        public virtual IEnumerable<CardTag> RequiresTags()
        {
            yield break;
        }

        public virtual bool IsFinal => false;

        /// <summary>
        /// Base number of free reuses. Zero means the card is removed after its first cast unless
        /// an offset raises it.
        /// </summary>
        protected virtual int StickyBase(IGameOrSimEntity card, IGameOrSimContext context) =>
            0;

        public int Sticky(IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Example: StickyBase 2 with offset -1 gives 1, so one more cast keeps the card on the
            // board.
            return StickyBase(card, context) + StickyOffset(card);
        }

        protected int StickyOffset(IGameOrSimEntity card)
        {
            // A card without the StickyOffset component counts as offset 0.
            return card.hasStickyOffset ? card.stickyOffset.offset : 0;
        }

        public CardType CardType => CardType.Scroll;

        public InteractionType InteractionType => InteractionType.Cast;

        public CardGlowType CardGlowType => CardGlowType.Interact;

        public bool ImmuneToBeingRemovedFromBoard => false;
        
        /// <summary>
        /// These auto-properties have no setter, so they stay false unless a subclass overrides
        /// them.
        /// </summary>
        public virtual bool IsSlowCast { get; }
        public virtual bool IsQuickCast { get; }
        public virtual int MaxUpgrade => CardRepository.GlobalMaxUpgrade;
        public virtual bool HasOmniCast { get; }
        public virtual bool IsOneShot { get; }
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            // Omni-cast scrolls return an empty path, which is distinct from the null returned
            // below for cards that have no reachability data.
            if (HasOmniCast)
                return Array.Empty<BoardLocation>();
            
            if (!card.hasReachableVia)
                return null;
            
            return card.reachableVia.smoothed4NeighborPath;
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) => false;

        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The hero only walks to the card when the scroll is not omni-cast.
            if (!HasOmniCast)
                yield return CombatService.MoveHeroNextToActions(hero, card);
            
            if (IsQuickCast)
                yield return new SetQuickTurnAction(true);
            
            yield return new TriggerAnimationAction(hero.iD.value, 
                new AnimationTrigger("cast", new Dictionary<string, object>
                {
                    { "quick", IsQuickCast },
                    { "slow", IsSlowCast }
                }));
            yield return new TriggerSoundAction("cast");
            yield return new CastScrollPlaceholderAction();
            // The run statistic is updated eagerly as the enumeration reaches this point, not
            // through a yielded action.
            context.UpdateDungeonRunStats(old => old.Update("scrollsCast", 1));
            
            
            // Slow scrolls stop here. Their cast and cleanup are produced later by
            // OnSlowInteraction.
            if (!IsSlowCast)
            {
                // Captured before OnCast and the removal actions so that OnAfterCast still has the
                // card's former location, ID and quality.
                var lastBoardLocation = card.hasBoardLocation ? new BoardLocation?(card.boardLocation.location) : null;
                var cardID = card.iD.value;
                var quality = card.card.data.QualityModifier;
                
                foreach (var action in OnCast(hero, card, context))
                    yield return action;

                // The branch order matters: a remaining sticky count wins over IsOneShot, so a
                // one-shot scroll with reuses left is re-armed rather than destroyed.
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



        /// <summary>
        /// Like the other lifecycle hooks in this class that return null, this gives scrolls no
        /// behavior for the event.
        /// </summary>
        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext,
            bool onMezzanine)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        /// <summary>
        /// Handles the TryToRemoveFromBoardAction issued after a non-sticky, non-one-shot cast.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            // Ethereal scrolls are destroyed instead of going back to the draw pile. Removal at
            // end of round reports EndOfRoom as the reason.
            if (card.isEthereal)
                yield return new DestroyCardAction(card.iD.value, reason == RemoveFromBoardReason.EndOfRound ? DestroyCardReason.EndOfRoom : DestroyCardReason.Other);
            else
                yield return new MoveCardToDrawPileAction(card.iD.value);
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }
        
        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }
        
        /// <summary>
        /// Scrolls never request attention.
        /// </summary>
        public bool RequiresAttention(IGameOrSimEntity card)
        {
            return false;
        }
    }
}
