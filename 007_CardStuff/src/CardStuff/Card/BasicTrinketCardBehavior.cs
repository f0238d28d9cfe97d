/*
 * Supplies the shared behavior of the trinket cards built on it: picking one up walks the hero
 * onto it and requests an equip, and equipping applies the subclass's global buffs, each created
 * with the card's ID as source. Dropping or destroying the trinket goes through OnDeactivate,
 * which strips the card's action-interceptor and trinket-counter components and emits an action
 * that removes global buffs by that same card ID. A trinket still in the pile asks to be equipped
 * again at the start of the first room or on the mezzanine. Removal from the board always sends it
 * to the bottom of the draw pile.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    public abstract class BasicTrinketCardBehavior : ITaggedCardBehavior, IEquipableGearCardBehavior
    {
        /// <summary>
        /// CanGetMultiple is left for each subclass to answer; nothing in this class reads it.
        /// </summary>
        public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);
        public abstract bool CanGetMultiple();

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        /// <summary>
        /// Not virtual, and it returns null rather than an empty sequence, so every trinket built
        /// on this class reports null here.
        /// </summary>
        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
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

        /// <summary>
        /// Unlike spells, trinkets provide no tags by default.
        /// </summary>
        public virtual IEnumerable<CardTag> ProvidesTags()
        {
            yield break;
        }

        public virtual IEnumerable<CardTag> RequiresTags()
        {
            yield break;
        }

        public CardType CardType => CardType.Trinket;
        public InteractionType InteractionType => InteractionType.Collect;
        public CardGlowType CardGlowType => CardGlowType.MoveOver;
        public bool ImmuneToBeingRemovedFromBoard => false;
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
        {
            return false;
        }

        /// <summary>
        /// Returns the stored smoothed path, or null without a ReachableVia component. There is no
        /// blink fruit check here, and InteractionByTeleport is always false, so trinkets are
        /// reached by walking.
        /// </summary>
        public virtual BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return ((IReachableViaEntity)card).hasReachableVia ? ((IReachableViaEntity)card).reachableVia.smoothedOnTargetPath : null;
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return false;
        }

        /// <summary>
        /// The hero's movement actions come before the equip request, as with spells.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CombatService.MoveHeroOntoActions(context, card);
            yield return new RequestEquipCardAction(card.iD.value, false);
        }

        public virtual IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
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

        public virtual IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Re-equips from the pile only when the context reports the first room or the call is for
        /// the mezzanine; otherwise nothing is yielded.
        /// </summary>
        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context, bool onMezzanine)
        {
            if (context.IsFirstRoom || onMezzanine)
            {
                yield return new RequestEquipCardAction(card.iD.value, false);
            }
        }
        public virtual IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        /// <summary>
        /// The true argument places the card at the bottom of the draw pile, whatever the removal
        /// reason.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            yield return new MoveCardToDrawPileAction(card.iD.value, true);
        }
        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }
        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// OnAfterEquip calls this with the card's own ID, the same ID that OnDeactivate's removal
        /// action is built with.
        /// </summary>
        protected virtual IEnumerable<IBuff> GetBuffs(EntityID source) { yield break; } // For global buffs

        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        public bool RequiresAttention(IGameOrSimEntity card)
        {
            return false;
        }

        /// <summary>
        /// Hook run from OnAfterEquip after the buff action has been yielded; it does nothing by
        /// default.
        /// </summary>
        protected virtual void OnActivate(IGameOrSimEntity card)
        {
        }

        /// <summary>
        /// The component removals happen right away, when this method runs, while the buff removal
        /// is only returned as an action for the caller to run. Each removal is guarded, so a card
        /// missing a component is left unchanged.
        /// </summary>
        private IActionData OnDeactivate(IGameOrSimEntity card)
        {
            if (card.hasActionInterceptorSource)
            {
                card.RemoveActionInterceptorSource();
            }

            if (card.hasTrinketCounter)
            {
                card.RemoveTrinketCounter();
            }

            return new RemoveGlobalBuffsFromSource(card.iD.value);
        }

        /// <summary>
        /// Yields the single deactivation action, so a destroyed trinket loses its components and
        /// global buffs just as a dropped one does.
        /// </summary>
        internal IEnumerable<IActionData> OnBeforeDestroy(
            IGameOrSimEntity heroEntity,
            IGameOrSimEntity card,
            IGameOrSimContext gameOrSimContext
        )
        {
            yield return OnDeactivate(card);
        }

        /// <summary>
        /// Every drop reason deactivates; unlike spells there is no Sticky absorption. The buff
        /// removal is sequenced before the drop.
        /// </summary>
        public IActionData OnDropRequest(IGameOrSimEntity card, RequestDropReason reason, IGameOrSimContext context)
        {
            return new SequenceAction(OnDeactivate(card), new DropCardAction(((IIDEntity)card).iD.value));
        }

        public IEnumerable<IActionData> OnBeforeEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }
        public IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // All buffs are wrapped in one sequence action; an empty GetBuffs gives an empty
            // sequence.
            yield return new SequenceAction(GetBuffs(card.iD.value).Select(b => new ApplyGlobalBuff(b)));
            // Because this sits after the yield, it runs only when the caller advances the
            // enumerator past the sequence action; a caller that stops after the first element
            // never reaches OnActivate.
            OnActivate(card);
        }
        public IEnumerable<IActionData> OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }
        public bool IsAutoEquip()
        {
            return false;
        }
    }
}
