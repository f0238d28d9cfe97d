/*
 * Base behaviour for aura cards. The hero collects an aura card by walking next to it, and the
 * card's effect is the set of global buffs that a subclass returns from GetBuffs. OnAfterFlip
 * applies those buffs with the card's ID as their source. OnTryToRemoveFromBoard strips every
 * global buff from that source before sending the card to the draw pile, so the aura's effect ends
 * when the card leaves the board. Interaction normally removes the card. If an AuraRepositionBuff
 * is active, the hero and the card swap places instead, and the card stays on the board. At room
 * start the card flips itself only while an AuramancersAmuletBuff exists.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card {
    public abstract class BasicAuraCardBehavior : IUpgradeableCardBehavior, ITaggedCardBehavior {
        public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) {
            yield break;
        }


        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(
            IGameOrSimEntity card, IGameOrSimContext context, string lang) => null;

        public virtual IEnumerable<KeywordID> GenerateKeywords(
            IGameOrSimEntity card, IGameOrSimContext context) {
            yield break;
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) {
            yield break;

        }

        public CardType CardType => CardType.Aura;
        public InteractionType InteractionType => InteractionType.Collect;
        public CardGlowType CardGlowType => CardGlowType.Interact;
        
        public bool IsOriginRelevantWhenInteracting
            (IGameOrSimContext context) => false;
        
        /// <summary>
        /// The card can be reached only along the precomputed smoothed four-neighbour path. Without
        /// a reachableVia component this returns null.
        /// </summary>
        public BoardLocation[] AllowsInteractionVia(
            IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext) =>
            card.hasReachableVia ? card.reachableVia.smoothed4NeighborPath : null;

        public bool ImmuneToBeingRemovedFromBoard => false;
        public virtual int MaxUpgrade => UpgradeableCardBehavior.GlobalMaxUpgrade;

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) =>
            false;

        /// <summary>
        /// In the reposition branch the card is never removed, so its buffs stay active. Without
        /// the buff, removal goes through TryToRemoveFromBoardAction.
        /// </summary>
        public virtual IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) {

            // When interacting with an aura card we first move next to it
            yield return CombatService.MoveHeroNextToActions(hero, card);
            
            // We check if any temporary global buff allows the reposition of the hero and the card
            if (context.FilterBuffs<AuraRepositionBuff>().Any()) {
                // We show to the player what has been enabled
                foreach (var b in context.FilterBuffs<AuraRepositionBuff>()) {
                    // Each reposition buff's source card is flashed active so the player sees why
                    // the swap happens. It is deactivated again once the swap is queued.
                    yield return new ActivateCardAction(b.Source, true);
                }
                
                // and we swap the card with the hero
                yield return new ParallelAction(
                    new MoveCardOnBoardAction(card.iD.value, hero.boardLocation.location, MoveReason.Swap),
                    new MoveCardOnBoardAction(hero.iD.value, card.boardLocation.location, MoveReason.Swap)
                );
                
                // and we remove the reminder of the global buffs
                foreach (var b in context.FilterBuffs<AuraRepositionBuff>()) {
                    yield return new DeactivateCardAction(b.Source);
                }
            }
            else {
                // DeactivateAura is not EndOfRound, so OnTryToRemoveFromBoard will play the
                // deactivate animation and sound and count the stat.
                yield return new TryToRemoveFromBoardAction(card.iD.value, RemoveFromBoardReason.DeactivateAura);
            }
        }
        

        public virtual IEnumerable<IActionData> OnSlowInteraction(
            IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn,
            BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context) {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(
            IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;

        public virtual IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(
            GameEntity hero, IGameOrSimEntity card, GameContext context) => null;

        public virtual IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            yield break;
        }

        /// <summary>
        /// Without an amulet buff this yields nothing, and the card keeps whatever flip state it
        /// already has.
        /// </summary>
        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context) {
            // We check for the Auramancer Amulet trinket
            var buffs = context.FilterBuffs<AuramancersAmuletBuff>();
            if (buffs.Any()) {
                yield return new FlipCardAction(card.iD.value, true);
            }
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine) {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(
                IGameOrSimEntity hero,
                IGameOrSimEntity card, IGameOrSimContext context) => null;

        /// <summary>
        /// Any removal other than EndOfRound gets the deactivate animation, sound and delay, and is
        /// counted. EndOfRound removal is silent. Both paths then drop this card's global buffs and
        /// move it to the draw pile.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context,
            RemoveFromBoardReason reason) {
            if (reason != RemoveFromBoardReason.EndOfRound) {
                yield return new TriggerAnimationAction(card.iD.value,
                    new AnimationTrigger("deactivate"));
                yield return new TriggerSoundAction("debuff");
                yield return new DelayAction(30);
                // This stat update runs directly when the enumerator reaches this point; it is not
                // queued as an action.
                context.UpdateDungeonRunStats((old) => old.Update("disabledAura",
                    1)
                );
            }

            // Every buff applied in OnAfterFlip used this card's ID as source, so this removes
            // exactly the aura's effects.
            yield return new RemoveGlobalBuffsFromSource(card.iD.value);
            yield return new MoveCardToDrawPileAction(card.iD.value, true,
                20);
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            yield break;
        }

        /// <summary>
        /// GetBuffs receives the card's own ID as the source, which is what lets
        /// RemoveGlobalBuffsFromSource undo the aura later. The buffs are applied one after another
        /// inside a single SequenceAction before the activate animation plays.
        /// </summary>
        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            var actions = GetBuffs(card.iD.value, card, context)
                .Select( (b) => new ApplyGlobalBuff(b));
            yield return new SequenceAction(actions);

            yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("activate"));
        }

        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context) {
        }

        public bool RequiresAttention(IGameOrSimEntity card) => false;
        /// <summary>
        /// Every aura provides the Aura tag unless a subclass overrides this.
        /// </summary>
        public virtual IEnumerable<CardTag> ProvidesTags() {
            yield return CardTag.Aura;
        }

        public virtual IEnumerable<CardTag> RequiresTags() {
            yield break;
        }
        /// <summary>
        /// Subclasses return the buffs the aura grants. They must use the given source so the buffs
        /// are removed along with the card.
        /// </summary>
        protected abstract IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context);
    }
}
