/*
 * Shared behavior for weapon cards. The hero collects a weapon by moving onto it and requesting to
 * equip it, then attacks with it through a hook order of pre-attack movement, hit and after-hit
 * handling. Subclasses supply the attack value and may override the attack type, which decides
 * both the reachability path read for targeting and how the hero moves before attacking. After an
 * attack the weapon requests a drop. That request uses up spare uses counted by the sticky value,
 * destroys ethereal cards, or lets a SalvagingArmsBuff re-equip the weapon at a health cost. Most
 * other hooks yield nothing or return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Service;

namespace Core.Card
{
    public abstract class BasicWeaponCardBehavior : IWeaponCardBehavior
    {
        public CardType CardType => CardType.Weapon;
        public InteractionType InteractionType => InteractionType.Collect;
        public CardGlowType CardGlowType => CardGlowType.MoveOver;

        public bool ImmuneToBeingRemovedFromBoard => false;
        /// <summary>
        /// The slow and quick flags default to false; hammers set the slow flag.
        /// </summary>
        public virtual bool IsSlowAttack => false;
        public virtual bool IsQuickAttack => false;
        public virtual int MaxUpgrade => CardRepository.GlobalMaxUpgrade;

        /// <summary>
        /// Returns null when TryGetResolvedAttackValue does; otherwise it pairs the value with the
        /// resolved attack type. The base value is never null, but an override may return null.
        /// </summary>
        public virtual (int value, AttackType type)? TryGetResolvedAttackValueAndType(IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            var value = TryGetResolvedAttackValue(card, context);
            return value == null ? null : (value.Value, GetResolvedAttackType(card, context));
        }

        /// <summary>
        /// Defaults to the card's simple attack value, with no context modifiers applied.
        /// </summary>
        public virtual int? TryGetResolvedAttackValue(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return GetSimpleAttackValue(card);
        }

        /// <summary>
        /// GetResolvedAttackType calls GetSimpleAttackType, which calls GetAttackType. Overriding
        /// only GetAttackType, as the spears do, therefore changes all three.
        /// </summary>
        public virtual AttackType GetResolvedAttackType(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return GetSimpleAttackType();
        }

        public virtual AttackType GetSimpleAttackType()
        {
            return GetAttackType();
        }

        /// <summary>
        /// Hook for adjusting an attack value after other modifiers have been applied; the base
        /// returns the value unchanged.
        /// </summary>
        public virtual int AfterAttackModifiersModifier(IGameOrSimEntity card, IGameOrSimContext context,
            int attackValueWithModifiers)
        {
            return attackValueWithModifiers;
        }

        public virtual string GetTextualAttackValue(IGameOrSimEntity card)
        {
            return GetSimpleAttackValue(card).ToString();
        }

        /// <summary>
        /// Defaults to close range. The same value selects the path read in CanAttackVia and the
        /// hero movement in OnPreAttack.
        /// </summary>
        public virtual AttackType GetAttackType()
        {
            return AttackType.CloseRange;
        }

        public virtual ProjectileType GetProjectileType()
        {
            return ProjectileType.Arrow;
        }

        public abstract int GetSimpleAttackValue(IGameOrSimEntity card);

        /// <summary>
        /// Extra uses the card has before the offset is added. At zero the weapon drops after its
        /// first use unless the offset is positive.
        /// </summary>
        protected virtual int StickyBase(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return 0;
        }

        /// <summary>
        /// Remaining extra uses are the base plus the stored offset. For example, base 1 and offset
        /// 0 give 1; after one used drop the offset is -1 and the total is 0, so the next use drops
        /// the card.
        /// </summary>
        public int Sticky(IGameOrSimEntity card, IGameOrSimContext context)
        {
            return StickyBase(card, context) + StickyOffset(card);
        }

        /// <summary>
        /// Treated as 0 while the entity has no sticky offset component.
        /// </summary>
        protected int StickyOffset(IGameOrSimEntity card)
        {
            return !card.hasStickyOffset ? 0 : card.stickyOffset.offset;
        }

        /// <summary>
        /// Returns the path that brings the hero within range of the target for this attack type.
        /// Returns null when the target lacks the matching reachability component.
        /// </summary>
        public virtual BoardLocation[] CanAttackVia(IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context)
        {
            switch (GetAttackType())
            {
                case AttackType.CloseRange:
                    return target.hasReachableVia ? target.reachableVia.smoothed4NeighborPath : null;
                case AttackType.Diagonal:
                    return target.hasApproachable8Neighbor ? target.approachable8Neighbor.smoothedPath : null;
                case AttackType.Ranged:
                    return target.hasLineOfSightVia ? target.lineOfSightVia.smoothedPath : null;
                // Omni attacks need no path, so no reachability component is read.
                case AttackType.Omni: //the right action will do, it will seek out a hero to attack, targetable or not
                    return Array.Empty<BoardLocation>();
                default:
                    throw new Exception("Unknown attack type");
            }
        }

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
        {
            return false;
        }

        /// <summary>
        /// Reads the on-target path, because collecting a weapon moves the hero onto its square, as
        /// OnInteraction does.
        /// </summary>
        public virtual BoardLocation[] AllowsInteractionVia(
            IGameOrSimEntity card,
            IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext)
        {
            return card.hasReachableVia ? card.reachableVia.smoothedOnTargetPath : null;
        }

        public bool InteractionByTeleport(
            IGameOrSimEntity card,
            IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext)
        {
            return false;
        }

        /// <summary>
        /// Moves the hero onto the weapon's square, then requests equipping it. The Hoplite spear's
        /// interceptor watches for this RequestEquipCardAction.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield return CombatService.MoveHeroOntoActions(context, card);
            yield return new RequestEquipCardAction(card.iD.value);
        }

        public IEnumerable<IActionData> OnSlowInteraction(
            IGameOrSimEntity hero,
            EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn,
            BoardLocation cardLocationAtStartOfTurn,
            IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Returns null rather than an empty sequence, as several other hooks below do.
        /// </summary>
        public virtual IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(
            GameEntity hero,
            IGameOrSimEntity card,
            GameContext context)
        {
            return null;
        }

        public virtual IEnumerable<IActionData> OnEnemyTurn(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnStartRoomInPile(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext gameOrSimContext,
            bool onMezzanine)
        {
            yield break;
        }

        public  IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        /// <summary>
        /// Ethereal weapons are destroyed, and a removal at end of round is reported as end of
        /// room. Any other weapon is moved back into the draw pile.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context,
            RemoveFromBoardReason reason)
        {
            if (card.isEthereal)
            {
                yield return new DestroyCardAction(card.iD.value,
                    reason == RemoveFromBoardReason.EndOfRound ? DestroyCardReason.EndOfRoom : DestroyCardReason.Other,
                    false);
            }
            else
            {
                yield return new MoveCardToDrawPileAction(card.iD.value, true, 20);
            }
        }

        public virtual IEnumerable<IActionData> OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            return null;
        }

        public virtual IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// The checks run in order. A used weapon with spare uses stays equipped and loses one use;
        /// an ethereal weapon is destroyed; a salvaging buff re-equips the weapon; otherwise the
        /// weapon is dropped.
        /// </summary>
        public IActionData OnDropRequest(IGameOrSimEntity card, RequestDropReason reason, IGameOrSimContext context)
        {
            if (reason == RequestDropReason.Used && Sticky(card, context) > 0)
            {
                // Only the offset is lowered, so the sticky base is unchanged and the total falls
                // by one with each reuse.
                card.ReplaceStickyOffset(StickyOffset(card) - 1);
                return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("re-use"));
            }

            // Reached for any drop reason that the spare-use check above did not consume.
            if (card.isEthereal)
            {
                return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false);
            }
            
            if (context.FilterBuffs<SalvagingArmsBuff>().Any())
            {
                // Skips buffs whose source card no longer exists or is off the board. Of the rest,
                // it takes the one whose source card has the lowest board sort index, so only one
                // buff acts even when several are active.
                var buff = context
                    .FilterBuffs<SalvagingArmsBuff>()
                    .Select(b =>
                    {
                        var sourceCard = context._GetEntityWithID(b.Source);
                        if (sourceCard == null)
                        {
                            return default;
                        }

                        if (!sourceCard.hasBoardLocation)
                        {
                            return default;
                        }

                        return (sourceCard, b);
                    }).Where(t => t.sourceCard != null || t.b != null)
                    .OrderBy(t => BoardUtils.GetSortIndex(t.sourceCard.boardLocation.location))
                    .FirstOrDefault();
                if (buff.sourceCard != null || buff.b != null)
                {
                    // The hero takes self-damage set by the buff's quality while the weapon moves
                    // back into hero gear. The delays space out the source card's activation, the
                    // damage and the deactivation.
                    var damage = SalvagingArmsBuff.SelfDamage(buff.b.Quality);
                    return new SequenceAction(
                        new ActivateCardAction(buff.sourceCard.iD.value),
                        new MoveCardToHeroGearAction(card.iD.value), //assuming hero can always auto equip
                        new DelayAction(15),
                        new HurtTargetAction(context.HeroEntity.iD.value, damage, HurtSource.Aura, HurtType.Regular, false),
                        new DelayAction(15),
                        new DeactivateCardAction(buff.sourceCard.iD.value)
                    );
                }
            }

            // Plain drop, used when no earlier case returned.
            return new DropCardAction(card.iD.value);
        }

        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            // do nothing
        }

        public virtual IEnumerable<IActionData> OnBeforeEquip(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public virtual bool IsAutoEquip()
        {
            return false;
        }

        public virtual IEnumerable<IActionData> OnPreAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon,
            IGameOrSimEntity target, IGameOrSimContext context)
        {
            // Each attack type moves the hero into a different kind of reach before attacking.
            // Omni attacks don't move the hero.
            yield return GetAttackType() switch
            {
                AttackType.CloseRange => CombatService.MoveHeroNextToActions(hero, target),
                AttackType.Diagonal => CombatService.MoveHeroNextTo8NeighborActions(hero, target),
                AttackType.Ranged => CombatService.MoveHeroIntoLineOfSightActions(hero, target),
                AttackType.Omni => NoopAction.Instance,
                _ => throw new Exception("Unknown attack type")
            };
        }

        public virtual IEnumerable<IActionData> OnBeforeAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon,
            IGameOrSimEntity target,
            IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Damage comes from the hero's current attackValue component, not from the weapon's simple
        /// value recomputed here.
        /// </summary>
        public virtual IEnumerable<IActionData> OnAttackHits(
            IGameOrSimEntity hero,
            IGameOrSimEntity weapon,
            IGameOrSimEntity target,
            IGameOrSimContext context,
            AttackType attackType)
        {
            var attackValue = hero.attackValue.value;
            var hurtAction = CreateHurtTargetAction(target, attackValue, false, context);
            yield return hurtAction;
        }

        public virtual IEnumerable<IActionData> OnPostAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon,
            IGameOrSimEntity target, IGameOrSimContext context, AttackType attackType, BoardLocation? lastKnownTargetBoardLocation)
        {
            yield break;
        }

        /// <summary>
        /// A target without an ID component gets a no-op instead of a hurt action.
        /// </summary>
        protected virtual IActionData CreateHurtTargetAction(IGameOrSimEntity target, int attackValue, bool pierce,
            IGameOrSimContext context)
        {
            return !target.hasID
                ? NoopAction.Instance
                : new HurtTargetAction(target.iD.value, attackValue, HurtSource.Weapon, HurtType.Regular, pierce);
        }

        /// <summary>
        /// Attacking a prop while any AttackingPropsDoesNotDropWeaponBuff is active keeps the
        /// weapon: each such buff's source is activated, the re-use animation plays, the sources
        /// are deactivated, and no drop is requested. Otherwise the weapon requests a drop with
        /// reason Used, which runs the spare-use check in OnDropRequest.
        /// </summary>
        public virtual IEnumerable<IActionData> OnAfterAttacksHaveHit(
            IGameOrSimEntity hero,
            IGameOrSimEntity weapon,
            IGameOrSimEntity target,
            IGameOrSimContext context,
            CardType targetType)
        {
            if (context.FilterBuffs<AttackingPropsDoesNotDropWeaponBuff>().Any() && targetType == CardType.Prop)
            {
                yield return new SequenceAction(context.FilterBuffs<AttackingPropsDoesNotDropWeaponBuff>()
                    .Select(b => new ActivateCardAction(b.Source)));
                yield return new TriggerAnimationAction(weapon.iD.value, new AnimationTrigger("re-use"));
                yield return new DelayAction(20);
                yield return new SequenceAction(context.FilterBuffs<AttackingPropsDoesNotDropWeaponBuff>()
                    .Select(b => new DeactivateCardAction(b.Source)));
                yield break;
            }

            yield return new RequestDropCardAction(weapon.iD.value, RequestDropReason.Used);
        }

        public bool RequiresAttention(IGameOrSimEntity card)
        {
            return false;
        }

        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(
            IGameOrSimEntity card,
            IGameOrSimContext context,
            string lang)
        {
            return null;
        }

        /// <summary>
        /// The base description is empty; subclasses supply their own text.
        /// </summary>
        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "";
        }

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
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
        /// Provided and required tags are both empty by default. Hammers add a provided tag and the
        /// Hoplite spear a required one.
        /// </summary>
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
