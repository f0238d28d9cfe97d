/*
 * Supplies default weapon-card behavior across the whole card lifecycle. A weapon is collected by
 * moving the hero onto it and then requesting an equip. Attacks run in stages: CanAttackVia picks
 * a path, OnPreAttack moves the hero, OnAttackHits hurts the target and OnAfterAttack asks for a
 * drop. OnDropRequest then keeps the weapon through sticky charges, destroys it if ethereal,
 * salvages it into hero gear, or drops it. Path choice and movement read the hero entity's current
 * attack type rather than this weapon's own GetResolvedAttackType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Core.Action;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Board;
using Core.Service;

namespace Core.Card
{
    /// <summary>
    /// Subclasses must implement GetSimpleAttackValue, which is the only abstract member, and can
    /// override the virtual hooks. Several hooks here return null instead of an empty sequence.
    /// </summary>
    public abstract class BasicWeaponCardBehavior : IWeaponCardBehavior
    {
        public CardType CardType => CardType.Weapon;

        public InteractionType InteractionType => InteractionType.Collect;

        public CardGlowType CardGlowType => CardGlowType.MoveOver;

        public bool ImmuneToBeingRemovedFromBoard => false;

        public virtual bool IsSlowAttack => false;
        public virtual bool IsQuickAttack => false;

        /// <summary>
        /// Defaults to the global upgrade cap shared by upgradeable cards.
        /// </summary>
        public virtual int MaxUpgrade => UpgradeableCardBehavior.GlobalMaxUpgrade;

        /// <summary>
        /// The base version never returns null and ignores buffs. Subclasses such as hammers add
        /// their modifiers on top of GetSimpleAttackValue.
        /// </summary>
        public virtual int? TryGetResolvedAttackValue(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return GetSimpleAttackValue(card);
        }
        
        public virtual AttackType GetResolvedAttackType(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return GetSimpleAttackType();
        }

        /// <summary>
        /// Identity by default. It lets a subclass adjust the value after all other attack
        /// modifiers have been applied.
        /// </summary>
        public virtual int AfterAttackModifiersModifier(IGameOrSimEntity card, IGameOrSimContext context, int attackValueWithModifiers)
        {
            return attackValueWithModifiers;
        }

        /// <summary>
        /// Shows the unbuffed simple value, so buffs are not reflected in this text.
        /// </summary>
        public virtual string GetTextualAttackValue(IGameOrSimEntity card)
        {
            return GetSimpleAttackValue(card).ToString();
        }

        public virtual AttackType GetSimpleAttackType()
        {
            return AttackType.Adjacent;
        }

        public virtual ProjectileType GetProjectileType()
        {
            return global::Base.Card.ProjectileType.Normal;
        }

        protected virtual int StickyBase(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return 0;
        }

        /// <summary>
        /// Sticky charges are the base plus the per-card offset. Each Used drop with charges above
        /// zero lowers the offset by 1. With base 0 and offset 2, the first use leaves 1, the
        /// second leaves 0, and the third drops the weapon. With base 1 and offset 0, a single
        /// reuse takes the offset to -1, so the next use drops the weapon.
        /// </summary>
        public int Sticky(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return StickyBase(card, context) + StickyOffset(card);
        }

        protected int StickyOffset(IGameOrSimEntity card)
        {
            // A card without the StickyOffset component counts as offset 0.
            if (!card.hasStickyOffset)
            {
                return 0;
            }

            return card.stickyOffset.offset;
        }

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
        {
            return false;
        }

        /// <summary>
        /// Returns null when the card has no reachable path, which marks it as not interactable.
        /// Otherwise it returns the smoothed path onto the card.
        /// </summary>
        public virtual BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            if (!card.hasReachableVia)
            {
                return null;
            }

            return card.reachableVia.smoothedOnTargetPath;
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return false;
        }

        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The hero moves onto the card before the equip request, so equipping happens from the
            // card's own square.
            yield return CombatService.MoveHeroOntoActions(context, card);
            yield return new RequestEquipCardAction(card.iD.value, false);
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        public virtual IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        /// <summary>
        /// Ethereal weapons are destroyed. The destroy reason becomes EndOfRound only for that
        /// removal reason, and LeaveRoom otherwise. Non-ethereal weapons go back to the draw pile
        /// instead.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            if (card.isEthereal)
            {
                yield return new DestroyCardAction(card.iD.value, reason == RemoveFromBoardReason.EndOfRound ? DestroyCardReason.EndOfRound : DestroyCardReason.LeaveRoom);
            }
            else
            {
                yield return new MoveCardToDrawPileAction(card.iD.value, true, 20);
            }
        }

        public virtual IEnumerable<IActionData> OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        public virtual IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Checks run in a fixed order: sticky reuse, then ethereal destroy, then salvage, then a
        /// plain drop. Because of this order, an ethereal weapon with sticky charges left is reused
        /// rather than destroyed. Sticky reuse applies only to the Used reason.
        /// </summary>
        public IActionData OnDropRequest(IGameOrSimEntity card, RequestDropReason reason, IGameOrSimContext context)
        {
            if (reason == RequestDropReason.Used && Sticky(card, context) > 0)
            {
                // Changes the card's component directly, not through an action. Only the re-use
                // animation is returned as an action.
                card.ReplaceStickyOffset(StickyOffset(card) - 1);
                return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("re-use"));
            }

            if (card.isEthereal)
            {
                return new DestroyCardAction(card.iD.value, DestroyCardReason.Other);
            }

            if (context.FilterBuffs<SalvagingArmsBuff>().Any())
            {
                // Buffs whose source entity cannot be found or has no board location become a
                // default (null, null) tuple and are filtered out. The remaining sources are
                // ordered by their board location's sort index, and the first one wins.
                var pair = context.FilterBuffs<SalvagingArmsBuff>()
                    .Select(b =>
                    {
                        var source = context._GetEntityWithID(b.Source);
                        if (source == null)
                        {
                            return default;
                        }

                        if (!source.hasBoardLocation)
                        {
                            return default;
                        }

                        return (source, b);
                    })
                    .Where(t => t.source != null || t.b != null)
                    .OrderBy(t => t.source.boardLocation.location.GetSortIndex())
                    .FirstOrDefault();
                
                // FirstOrDefault gives a (null, null) tuple when no buff has an on-board source.
                // In that case salvage is skipped and the weapon falls through to the plain drop.
                if (pair.source != null || pair.b != null)
                {
                    // The self-damage amount comes from the quality of the chosen buff only, not
                    // from all salvage buffs combined.
                    var salvageSelfDamage = SalvagingArmsBuff.SelfDamage(pair.b.Quality);
                    
                    // The source card is activated, the weapon moves into hero gear, and the hero
                    // takes the self-damage as Aura damage. The source is then deactivated, and
                    // the delays separate these steps.
                    return new SequenceAction(
                        new ActivateCardAction(pair.source.iD.value, true),
                        new MoveCardToHeroGearAction(card.iD.value, true),
                        new DelayAction(15),
                        new HurtTargetAction(context.HeroEntity.iD.value, salvageSelfDamage, HurtSource.Aura, HurtType.Regular, false),
                        new DelayAction(15),
                        new DeactivateCardAction(pair.source.iD.value)
                    );
                }
            }

            return new DropCardAction(card.iD.value);
        }

        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        public virtual IEnumerable<IActionData> OnBeforeEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual bool IsAutoEquip()
        {
            return false;
        }

        public virtual BoardLocation[] CanAttackVia(IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context)
        {
            // Uses the hero's current attack type to choose which precomputed path component to
            // read. A missing component yields null, meaning the target cannot be attacked.
            // NoTarget yields an empty array instead, so no path is needed. An attack type not
            // listed here throws.
            return context.HeroEntity.attackValue.attackType switch
            {
                AttackType.Adjacent => target.hasReachableVia ? target.reachableVia.smoothed4NeighborPath : null,
                AttackType.LineOfSight => target.hasLineOfSightVia ? target.lineOfSightVia.smoothedPath : null,
                AttackType.Projectile => target.hasApproachable8Neighbor ? target.approachable8Neighbor.smoothedPath : null,
                AttackType.ProjectileForce => target.hasLineOfSight8DirectionVia ? target.lineOfSight8DirectionVia.smoothedPath : null,
                AttackType.NoTarget => Array.Empty<BoardLocation>(),
                _ => throw new Exception("Unknown attack type")
            };
        }

        public virtual IEnumerable<IActionData> OnPreAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context)
        {
            // The movement action mirrors CanAttackVia's choice of path type, so the hero ends on
            // the kind of square that path was built for. NoTarget yields a Noop, meaning the hero
            // does not move.
            yield return context.HeroEntity.attackValue.attackType switch
            {
                AttackType.Adjacent => CombatService.MoveHeroNextToActions(hero, target),
                AttackType.LineOfSight => CombatService.MoveHeroIntoLineOfSightActions(hero, target),
                AttackType.NoTarget => NoopAction.Instance,
                AttackType.Projectile => CombatService.MoveHeroNextTo8NeighborActions(hero, target),
                AttackType.ProjectileForce => CombatService.MoveHeroIntoLineOfSight8DirectionActions(hero, target),
                _ => throw new Exception("Unknown attack type")
            };

            // Quick attacks also set the quick-turn flag and trigger the quickAttack animation
            // after the movement action.
            if (IsQuickAttack)
            {
                yield return new SetQuickTurnAction(true);
                yield return new TriggerAnimationAction(hero.iD.value, new AnimationTrigger("quickAttack"));
            }
        }

        public virtual IEnumerable<IActionData> OnBeforeAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnPreAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, AttackType attackType)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, AttackType attackType)
        {
            // Damage comes from the hero entity's current attack value, not from this weapon's
            // GetSimpleAttackValue. Any resolution and modifiers must therefore already be on the
            // hero. The damage does not pierce.
            var attackValue = hero.attackValue.value;
            yield return CreateHurtTargetAction(target, attackValue, false, context);
        }

        public virtual IEnumerable<IActionData> OnPostAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, AttackType attackType, BoardLocation? lastKnownTargetBoardLocation)
        {
            yield break;
        }

        protected virtual IActionData CreateHurtTargetAction(IGameOrSimEntity target, int attackValue, bool pierce, IGameOrSimContext context)
        {
            // A target entity without an ID gets a Noop instead of a hurt action, so no damage is
            // dealt.
            if (!target.hasID)
            {
                return NoopAction.Instance;
            }

            return new HurtTargetAction(target.iD.value, attackValue, HurtSource.Weapon, HurtType.Regular, pierce);
        }

        public virtual IEnumerable<IActionData> OnAfterAttacksHaveHit(IGameOrSimEntity hero, IGameOrSimEntity weapon, EntityID initialTargetID, IGameOrSimContext context,
            CardType targetType)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimContext context, CardType targetType)
        {
            // Yields nothing when the weapon is null or has no ID, so no drop is requested.
            if (weapon == null || !weapon.hasID)
            {
                yield break;
            }

            // When any AttackingPropsDoesNotDropWeaponBuff exists and the target was a prop, the
            // weapon is not dropped. Every buff source is activated, the weapon plays its re-use
            // animation, and after a delay of 20 the sources are deactivated. This path spends no
            // sticky charges.
            if (context.FilterBuffs<AttackingPropsDoesNotDropWeaponBuff>().Any() && targetType == CardType.Prop)
            {
                yield return new SequenceAction(context.FilterBuffs<AttackingPropsDoesNotDropWeaponBuff>()
                    .Select(b => new ActivateCardAction(b.Source, true)));
                yield return new TriggerAnimationAction(weapon.iD.value, new AnimationTrigger("re-use"));
                yield return new DelayAction(20);
                yield return new SequenceAction(context.FilterBuffs<AttackingPropsDoesNotDropWeaponBuff>()
                    .Select(b => new DeactivateCardAction(b.Source)));
                yield break;
            }
            
            // Used is the reason OnDropRequest checks before spending a sticky charge.
            yield return new RequestDropCardAction(weapon.iD.value, RequestDropReason.Used);
        }

        public bool RequiresAttention(IGameOrSimEntity card)
        {
            return false;
        }

        /// <summary>
        /// Base attack value before buffs. TryGetResolvedAttackValue and GetTextualAttackValue are
        /// built on it.
        /// </summary>
        public abstract int GetSimpleAttackValue(IGameOrSimEntity card);

        /// <summary>
        /// Defaults to an empty description. Subclasses provide the card text.
        /// </summary>
        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "";
        }

        public virtual IEnumerable<(string field, object text)> GenerateStaticDescriptionPlaceholders(int quality, int loopIndex, string lang)
        {
            yield break;
        }

        public IEnumerable<(string field, object text)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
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
            yield break;
        }

        public virtual IEnumerable<CardTag> RequiresTags()
        {
            yield break;
        }
    }
}
