/*
 * Supplies the shared behavior of the spell cards built on it: a concrete spell gives its
 * targeting rule and the actions of its effect, and inherits how it is picked up, equipped, cast,
 * dropped and removed from the board. The hooks build action data for the caller to run. In this
 * class only OnDropRequest changes the card directly, by lowering its sticky offset. A cast runs
 * OnCast, which wraps the subclass's _OnCast in a placeholder, a cast animation and a sound.
 * OnAfterCast then requests a drop with reason Used, and OnDropRequest keeps the card equipped
 * while Sticky is above zero. While a TheBlinkFruitBuff is active, spells are taken by teleport
 * instead of along a walked path.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using Base.Board;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    public abstract class BasicSpellCardBehavior : IUpgradeableCardBehavior, IEquipableGearCardBehavior, IStickyCardBehavior, ITaggedCardBehavior
    {
        /// <summary>
        /// Kind of target each concrete spell declares; nothing in this class reads it.
        /// </summary>
        public abstract SpellTarget SpellTarget { get; }
        /// <summary>
        /// Subclass hook for the spell's own effect, called from OnCast after the placeholder,
        /// animation and sound, so its actions come last in the cast sequence.
        /// </summary>
        public abstract IEnumerable<IActionData> _OnCast(
            IGameOrSimEntity hero,
            IGameOrSimEntity spell,
            BoardLocation targetLocation,
            IGameOrSimContext context
        );
        public abstract bool IsValidTarget(
            IGameOrSimEntity hero,
            IGameOrSimEntity spell,
            IGameOrSimEntity target,
            BoardLocation targetLocation,
            IGameOrSimContext context
        );

        /// <summary>
        /// The defaults give an empty base text and no placeholders, keywords or related cards;
        /// subclasses override only what their card needs.
        /// </summary>
        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "";
        }

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality, int loopIndex, string lang)
        {
            yield break;
        }

        /// <summary>
        /// Unlike the other description hooks, this default returns null instead of an empty
        /// sequence, so callers get null for spells that do not override it.
        /// </summary>
        public virtual IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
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
        /// Spells report the Spell tag by default; an override that should keep the tag has to
        /// yield it itself.
        /// </summary>
        public virtual IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Spell;
        }

        public virtual IEnumerable<CardTag> RequiresTags()
        {
            yield break;
        }

        public CardType CardType => CardType.Spell;
        public InteractionType InteractionType => InteractionType.Collect;
        public CardGlowType CardGlowType => CardGlowType.MoveOver;
        public bool ImmuneToBeingRemovedFromBoard => false;

        /// <summary>
        /// Get-only auto-properties, so both are false unless a subclass overrides them; OnCast
        /// passes both into the hero's cast animation parameters.
        /// </summary>
        public virtual bool IsSlowCast { get; }
        public virtual bool IsQuickCast { get; }
        public virtual int MaxUpgrade => UpgradeableCardBehavior.GlobalMaxUpgrade;

        /// <summary>
        /// Subclasses give the starting number of reuses; at zero the first Used or Forced drop is
        /// not absorbed.
        /// </summary>
        protected virtual int StickyBase(IGameOrSimEntity card, IGameOrSimContext context) => 0;
        /// <summary>
        /// Remaining reuses. The base value comes from the subclass and the offset from the card
        /// entity; each drop that is absorbed lowers the offset by one, so the total counts
        /// down toward zero.
        /// </summary>
        public int Sticky(IGameOrSimEntity card, IGameOrSimContext context) => StickyBase(card, context) + StickyOffset(card);
        /// <summary>
        /// A card without the StickyOffset component counts as offset 0, so a new card's Sticky
        /// equals StickyBase. The cast requires the entity to implement IStickyOffsetEntity.
        /// Example: base 1 and no component gives Sticky 1; after one absorbed drop the offset is
        /// -1 and Sticky is 0.
        /// </summary>
        protected int StickyOffset(IGameOrSimEntity card) => ((IStickyOffsetEntity)card).hasStickyOffset
            ? ((IStickyOffsetEntity)card).stickyOffset.offset
            : 0;

        /// <summary>
        /// Returns the card's stored smoothed path, or null when it has no ReachableVia component;
        /// under TheBlinkFruitBuff it returns an empty array instead, which pairs with
        /// InteractionByTeleport returning true.
        /// </summary>
        public BoardLocation[] AllowsInteractionVia(
            IGameOrSimEntity card,
            IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext
        )
        {
            // The same buff test appears in InteractionByTeleport, OnInteraction and
            // OnStartRoomOnBoardOrTrinket, and all four have to agree for teleport pickup to be
            // consistent.
            if (gameOrSimContext.FilterBuffs<TheBlinkFruitBuff>().ToList().Any())
            {
                return new BoardLocation[] { };
            }

            return ((IReachableViaEntity)card).hasReachableVia ? ((IReachableViaEntity)card).reachableVia.smoothedOnTargetPath : null;
        }
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
        {
            return false;
        }
        public virtual bool IsOriginRelevantWhenCasting(IGameOrSimContext context)
        {
            return false;
        }

        public bool InteractionByTeleport(
            IGameOrSimEntity card,
            IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext
        )
        {
            return gameOrSimContext.FilterBuffs<TheBlinkFruitBuff>().ToList().Any();
        }

        /// <summary>
        /// The hero is moved onto the card first, by teleport or by the combat service's movement
        /// actions, and only then is the equip request issued.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            if (context.FilterBuffs<TheBlinkFruitBuff>().ToList().Any())
            {
                // Moves the hero entity, not the card, to the card's current board location.
                yield return new MoveCardOnBoardAction(
                    hero.iD.value,
                    card.boardLocation.location,
                    MoveReason.Teleport
                );
            }
            else
            {
                yield return CombatService.MoveHeroOntoActions(context, card);
            }

            yield return new RequestEquipCardAction(card.iD.value, false);
        }
        /// <summary>
        /// With the blink fruit buff active, each spell on the board at room start gets a flip
        /// action; without it nothing is yielded.
        /// </summary>
        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            if (context.FilterBuffs<TheBlinkFruitBuff>().ToList().Any())
            {
                yield return new FlipCardAction(card.iD.value, true);
            }
        }
        public virtual IEnumerable<IActionData> OnSlowInteraction(
            IGameOrSimEntity hero,
            EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn,
            BoardLocation cardLocationAtStartOfTurn,
            IGameOrSimContext context
        )
        {
            yield break;
        }
        /// <summary>
        /// This hook, the before-enemy-turn hook and the exit-room hook return null rather than an
        /// empty sequence, so anything iterating their result has to treat null as no actions.
        /// </summary>
        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            return null;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            return null;
        }
        public IEnumerable<IActionData> OnEnemyTurn(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }
        public IEnumerable<IActionData> OnStartRoomInPile(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext gameOrSimContext,
            bool onMezzanine
        )
        {
            yield break;
        }
        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            return null;
        }

        /// <summary>
        /// Ethereal spells are destroyed, with EndOfRound mapped to OutOfRound and any other reason
        /// to OutOfTime; all other spells go back to the bottom of the draw pile.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(
            IGameOrSimEntity card,
            IGameOrSimContext context,
            RemoveFromBoardReason reason
        )
        {
            if (card.isEthereal)
            {
                yield return new DestroyCardAction(
                    card.iD.value,
                    reason == RemoveFromBoardReason.EndOfRound
                        ? DestroyCardReason.OutOfRound
                        : DestroyCardReason.OutOfTime
                );
            }
            else
            {
                yield return new MoveCardToDrawPileAction(card.iD.value, bottom: true);
            }
        }

        public IEnumerable<IActionData> OnAfterFlip(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }

        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        /// <summary>
        /// Called from OnAfterEquip ahead of the prepare placeholder, so a subclass can add set-up
        /// actions that run each time the spell is equipped.
        /// </summary>
        public virtual IEnumerable<IActionData> OnPrepare(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }
        public virtual IEnumerable<IActionData> OnEndTurnWhileEquipped(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            return null;
        }

        public IActionData OnDropRequest(
            IGameOrSimEntity card,
            RequestDropReason reason,
            IGameOrSimContext context
        )
        {
            // A forced drop or a drop after use (RequestDropReason.Used) can be absorbed by
            // Sticky. Example: Sticky
            // 2 with offset 0 becomes offset -1 and Sticky 1 after one absorbed drop; the card stays
            // equipped and only plays the re-use animation.
            if ((reason == RequestDropReason.Forced || reason == RequestDropReason.Used)
                && Sticky(card, context) > 0)
            {
                ((IStickyOffsetEntity)card).ReplaceStickyOffset(StickyOffset(card) - 1);
                // The offset is lowered before this action is returned, so the next call to Sticky
                // already sees the lower count, even before the animation runs.
                return new TriggerAnimationAction(
                    card.iD.value,
                    new AnimationTrigger("re-use")
                );
            }
            else if (card.isEthereal)
            {
                // Reached once Sticky is used up or for any other drop reason; an ethereal spell
                // is destroyed instead of dropped.
                return new DestroyCardAction(card.iD.value);
            }
            else
            {
                return new DropCardAction(card.iD.value);
            }
        }

        public virtual IEnumerable<IActionData> OnBeforeEquip(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }

        /// <summary>
        /// The subclass's OnPrepare actions are passed through first, then the prepare placeholder
        /// is yielded last.
        /// </summary>
        public IEnumerable<IActionData> OnAfterEquip(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            foreach (var action in OnPrepare(hero, card, context))
            {
                yield return action;
            }

            yield return new PrepareSpellPlaceholderAction();
        }

        /// <summary>
        /// Spells do not equip themselves unless a subclass overrides this.
        /// </summary>
        public virtual bool IsAutoEquip()
        {
            return false;
        }

        /// <summary>
        /// Fixed order: cast placeholder, hero cast animation with the quick and slow flags, cast
        /// sound, then every action from _OnCast.
        /// </summary>
        public IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, IGameOrSimContext context)
        {
            yield return new CastSpellPlaceholderAction();
            yield return new TriggerAnimationAction(
                hero.iD.value,
                new AnimationTrigger(
                    "cast",
                    new Dictionary<string, object> {
                        {"quick", IsQuickCast},
                        {"slow", IsSlowCast},
                    }
                )
            );
            yield return new TriggerSoundAction("cast");

            foreach (var action in _OnCast(hero, spell, targetLocation, context))
            {
                yield return action;
            }
        }
        public virtual IEnumerable<IActionData> OnAfterCast(
            IGameOrSimEntity hero,
            IGameOrSimEntity spell,
            BoardLocation targetLocation,
            BoardLocation heroLocationBeforeCast,
            IGameOrSimContext context
        )
        {
            // By default a cast spell asks to be dropped with reason Used, which OnDropRequest
            // absorbs through Sticky while it is above zero.
            yield return new RequestDropCardAction(spell.iD.value, RequestDropReason.Used);
        }
        public bool RequiresAttention(IGameOrSimEntity card)
        {
            return false;
        }
    }
}
