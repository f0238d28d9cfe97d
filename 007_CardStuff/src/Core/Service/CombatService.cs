/*
 * Answers combat questions about the hero's gear stacks and the board, and keeps the derived
 * combat numbers on cards and on the hero in step with base values, per-card modifiers and global
 * buffs. Pile queries treat the lowest cardInPileIndex as the top of a pile, and weapons and
 * spells share the HeroWeaponHand area. RecalculateAttackAndDefenseValues must give each weapon
 * and armor card its final value before it copies the effective weapon's value and the summed
 * armor onto the hero, so the order of its steps matters. The remaining methods build IActionData
 * values, often WrapperActions or lazy iterators, so board state is read when the action runs or
 * the sequence is enumerated, not when the method is called. State is shared only through the
 * entities of the passed context, which several methods change directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Base.Board;
using CardStuff.Card;
using CardStuff.Service;
using Core.Action;
using Core.Card;
using Entitas;
using MoreLinq.Extensions;

namespace Core.Service
{
    /// <summary>
    /// Holds no state of its own; every method works on the context or entities passed in, so the
    /// same code serves both the game and the simulation context behind IGameOrSimContext.
    /// </summary>
    public static class CombatService
    {
        /// <summary>
        /// The lowest cardInPileIndex in HeroWeaponHand is the top card. With mustBeTopmost the
        /// result is null unless that top card is itself a weapon; without it, non-weapons are
        /// skipped. Example: index 0 is a spell and index 1 a weapon, so true gives null and false
        /// gives the weapon at index 1.
        /// </summary>
        public static IGameOrSimEntity GetTopHeroWeapon(IGameOrSimContext gameContext, bool mustBeTopmost = true)
        {
            var weaponsOnGear = gameContext._GetCardsWithCardArea(global::Base.Card.CardArea.HeroWeaponHand);
            // With an empty hand MinBy would also yield nothing; this returns null before any
            // sorting work.
            if (weaponsOnGear.Count == 0)
            {
                return null;
            }

            if (mustBeTopmost)
            {
                // MoreLinq's MinBy yields every element sharing the minimum, so FirstOrDefault
                // breaks ties by the order in which the context returns the cards.
                var minByCardInPileIndex = weaponsOnGear.MinBy(c => c.cardInPileIndex.index).FirstOrDefault();
                return minByCardInPileIndex == null || minByCardInPileIndex.GetCardType() != CardType.HeroWeapon
                    ? null
                    : minByCardInPileIndex;
            }
            else
            {
                return weaponsOnGear
                    .Where(c => c.GetCardType() == CardType.HeroWeapon)
                    .MinBy(c => c.cardInPileIndex.index)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Mirrors GetTopHeroWeapon from the other end: the highest cardInPileIndex is the bottom.
        /// With mustBeBottommost, a non-weapon at the bottom gives null.
        /// </summary>
        public static IGameOrSimEntity GetBottomHeroWeapon(IGameOrSimContext gameContext, bool mustBeBottommost = true)
        {
            var weaponsOnGear = gameContext._GetCardsWithCardArea(global::Base.Card.CardArea.HeroWeaponHand);
            if (weaponsOnGear.Count == 0)
            {
                return null;
            }

            if (mustBeBottommost)
            {
                var maxByCardInPileIndex = weaponsOnGear.MaxBy(c => c.cardInPileIndex.index).FirstOrDefault();
                return maxByCardInPileIndex == null || maxByCardInPileIndex.GetCardType() != CardType.HeroWeapon
                    ? null
                    : maxByCardInPileIndex;
            }
            else
            {
                return weaponsOnGear
                    .Where(c => c.GetCardType() == CardType.HeroWeapon)
                    .MaxBy(c => c.cardInPileIndex.index)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Reads the same HeroWeaponHand area as the weapon queries, so spells and weapons form one
        /// stack. With mustBeTopmost a weapon on top hides every spell below it.
        /// </summary>
        public static IGameOrSimEntity GetTopHeroSpell(IGameOrSimContext gameContext, bool mustBeTopmost = true)
        {
            var spellsOnGear = gameContext._GetCardsWithCardArea(global::Base.Card.CardArea.HeroWeaponHand);
            if (spellsOnGear.Count == 0)
            {
                return null;
            }

            if (mustBeTopmost)
            {
                var minByCardInPileIndex = spellsOnGear.MinBy(c => c.cardInPileIndex.index).FirstOrDefault();
                return minByCardInPileIndex == null || minByCardInPileIndex.GetCardType() != CardType.HeroSpell
                    ? null
                    : minByCardInPileIndex;
            }
            else
            {
                return spellsOnGear
                    .Where(c => c.GetCardType() == CardType.HeroSpell)
                    .MinBy(c => c.cardInPileIndex.index)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the lowest-indexed card in HeroArmorStack whatever its card type, or null when
        /// the stack is empty.
        /// </summary>
        public static IGameOrSimEntity GetTopHeroArmor(IGameOrSimContext gameContext)
        {
            var armor = gameContext._GetCardsWithCardArea(global::Base.Card.CardArea.HeroArmorStack);
            if (armor.Count == 0)
            {
                return null;
            }

            return armor
                .MinBy(c => c.cardInPileIndex.index)
                .FirstOrDefault();
        }
        
        /// <summary>
        /// Sorts ascending by pile index and takes n. If n is zero or less the result is empty, and
        /// if n exceeds the stack size the whole stack comes back. The sort and Take run only when
        /// the result is enumerated.
        /// </summary>
        public static IEnumerable<IGameOrSimEntity> GetTopNHeroArmor(IGameOrSimContext gameContext, int n)
        {
            return gameContext._GetCardsWithCardArea(global::Base.Card.CardArea.HeroArmorStack)
                .OrderBy(c => c.cardInPileIndex.index)
                .Take(n);
        }

        public static IGameOrSimEntity GetBottomHeroArmor(IGameOrSimContext gameContext)
        {
            var armor = gameContext._GetCardsWithCardArea(global::Base.Card.CardArea.HeroArmorStack);
            if (armor.Count == 0)
            {
                return null;
            }

            return armor
                .MaxBy(c => c.cardInPileIndex.index)
                .FirstOrDefault();
        }

        /// <summary>
        /// Applies the optional filter before choosing the minimum, so the result is the topmost
        /// matching card, not the top card tested against the filter. It returns null when nothing
        /// matches.
        /// </summary>
        public static IGameOrSimEntity GetTopCardInPile(IGameOrSimContext context,
            global::Base.Card.CardArea drawPileArea, Func<IGameOrSimEntity, bool> filter = null)
        {
            IEnumerable<IGameOrSimEntity> enumerable = context._GetCardsWithCardArea(drawPileArea);
            if (filter != null)
            {
                enumerable = enumerable.Where(e => filter(e));
            }

            return enumerable
                .ToList()
                .MinBy(c => c.cardInPileIndex.index)
                .FirstOrDefault();
        }

        /// <summary>
        /// Same filtering as GetTopCardInPile, but it returns up to num matching cards from the top
        /// down.
        /// </summary>
        public static IEnumerable<IGameOrSimEntity> GetTopNCardsInPile(IGameOrSimContext context, global::Base.Card.CardArea drawPileArea, int num, Func<IGameOrSimEntity, bool> filter = null)
        {
            IEnumerable<IGameOrSimEntity> enumerable = context._GetCardsWithCardArea(drawPileArea);
            if (filter != null)
            {
                enumerable = enumerable.Where(e => filter(e));
            }

            return enumerable
                .ToList()
                .OrderBy(c => c.cardInPileIndex.index)
                .Take(num);
        }
        
        /// <summary>
        /// Works like GetTopNCardsInPile on the fixed HeroEquipment area.
        /// </summary>
        public static IEnumerable<IGameOrSimEntity> GetTopNEquippedTrinkets(IGameOrSimContext context, int num, Func<IGameOrSimEntity, bool> filter = null)
        {
            IEnumerable<IGameOrSimEntity> enumerable = context._GetCardsWithCardArea(global::Base.Card.CardArea.HeroEquipment);
            if (filter != null)
            {
                enumerable = enumerable.Where(e => filter(e));
            }

            return enumerable
                .ToList()
                .OrderBy(c => c.cardInPileIndex.index)
                .Take(num);
        }

        /// <summary>
        /// Returns every matching card top-first with no limit; the ordering is deferred until
        /// enumeration.
        /// </summary>
        public static IEnumerable<IGameOrSimEntity> GetCardsInPileOrdered(IGameOrSimContext context, global::Base.Card.CardArea drawPileArea, Func<IGameOrSimEntity, bool> filter = null)
        {
            IEnumerable<IGameOrSimEntity> enumerable = context._GetCardsWithCardArea(drawPileArea);
            if (filter != null)
            {
                enumerable = enumerable.Where(e => filter(e));
            }

            return enumerable
                .OrderBy(c => c.cardInPileIndex.index);
        }

        /// <summary>
        /// With no weapon the target counts as attackable by walking next to it: the 4-neighbour
        /// path stored in its reachableVia, or null when it has none. With a weapon, the weapon's
        /// behavior built from its card data decides and returns the path.
        /// </summary>
        public static BoardLocation[] CanBeAttackedVia(IGameOrSimEntity target, IGameOrSimEntity currentWeapon, IGameOrSimContext gameOrSimContext)
        {
            if (currentWeapon == null)
            {
                return !target.hasReachableVia
                    ? null
                    : target.reachableVia.smoothed4NeighborPath;
            }
            else
            {
                var weaponBehavior = CardRepository.GenerateCardBehaviorFromData(currentWeapon.card.data) as IWeaponCardBehavior;
                return weaponBehavior.CanAttackVia(currentWeapon, target, gameOrSimContext);
            }
        }

        /// <summary>
        /// Rebuilds final attack values for every hero weapon, clears leftover per-card state on
        /// weapons, spells and rituals that left play, rebuilds armor defense values, then derives
        /// the hero's attack, defense and spell target from them. The hero steps must come last
        /// because they read the finalAttackValue and finalDefenseValue written earlier in this
        /// call.
        /// </summary>
        public static void RecalculateAttackAndDefenseValues(IGameOrSimContext context)
        {
            // Materialised with ToList because its Count feeds the stack-threshold buff and it is
            // searched by ID below. It is ordered bottom card first.
            var weaponsOnGear = context._GetAllCards()
                .Where(e => e.GetCardType() == CardType.HeroWeapon
                            && e.hasCardInPileIndex && e.hasCardArea &&
                            e.cardArea.Area == global::Base.Card.CardArea.HeroWeaponHand)
                .OrderByDescending(e => e.cardInPileIndex.index)
                .ToList();

            // Board weapons are ordered by descending board sort index. This query stays lazy, so
            // it is evaluated again wherever it is enumerated.
            var weaponsOnBoard = context._GetAllCards()
                .Where(e => e.GetCardType() == CardType.HeroWeapon
                            && e.hasCardArea &&
                            e.cardArea.Area == global::Base.Card.CardArea.Board)
                .OrderByDescending(e => e.boardLocation.location.GetSortIndex());

            // Every other hero weapon, such as those in draw or discard piles, matched by ID so
            // that no weapon is visited twice.
            var weaponsNotYetUsed = context._GetAllCards()
                .Where(e => e.GetCardType() == CardType.HeroWeapon
                            && !weaponsOnGear.Any(w => w.iD.value == e.iD.value)
                            && !weaponsOnBoard.Any(w => w.iD.value == e.iD.value));

            // Each hero weapon appears exactly once in this sequence: hand first, then board, then
            // the rest.
            var weaponsToChange = weaponsOnGear
                .Concat(weaponsOnBoard)
                .Concat(weaponsNotYetUsed);

            // One global bonus is computed up front and added to every weapon in the loop,
            // including weapons that are not on the field.
            var globalBonusAttackValue = 0;
            if (context.GlobalBuffsEntity != null)
            {
                globalBonusAttackValue += context.FilterBuffs<ModifyWeaponAttackBuff>()
                    .Sum(b => b.Modifier);
                
                foreach (var buff in context.FilterBuffs<ModifyWeaponAttackIfStackIsLargeEnoughBuff>())
                {
                    // Only weapons count toward the threshold, since weaponsOnGear excludes
                    // spells. Example: threshold 3 and three weapons in hand add the modifier; two
                    // weapons and one spell do not.
                    if (weaponsOnGear.Count >= buff.StackThreshold)
                    {
                        globalBonusAttackValue += buff.Modifier;
                    }
                }

                foreach (var buff in context.FilterBuffs<ModifyWeaponAttackIfAtBorderBuff>())
                {
                    // Depends only on the hero standing on a border tile, not on which weapon is
                    // being valued.
                    if (context.HeroEntity != null && context.HeroEntity.hasBoardLocation &&
                        context.HeroEntity.boardLocation.location.IsOnBorder())
                    {
                        globalBonusAttackValue += buff.Modifier;
                    }
                }
                
                foreach (var buff in context.FilterBuffs<ModifyWeaponAttackIf8NeighborBuff>())
                {
                    // Each buff names a Source and a Target entity. The bonus applies only while
                    // both exist, both are on the board and the two are 8-neighbours.
                    var sourceEntity = context._GetEntityWithID(buff.Source);
                    var targetEntity = context._GetEntityWithID(buff.Target);
                    if (sourceEntity != null && sourceEntity.hasBoardLocation &&
                        targetEntity != null && targetEntity.hasBoardLocation &&
                        sourceEntity.boardLocation.location.Are8Neighbors(targetEntity.boardLocation.location))
                    {
                        globalBonusAttackValue += buff.Modifier;
                    }
                }
                
                foreach (var buff in context.FilterBuffs<ModifyWeaponAttackByStealthBuff>())
                {
                    // Scales with the hero's stealth. Example: stealth 2 and Multiplier 3 add 6 to
                    // each weapon.
                    if (context.HeroEntity != null && context.HeroEntity.hasStealth && context.HeroEntity.stealth.value > 0)
                    {
                        globalBonusAttackValue += context.HeroEntity.stealth.value * buff.Multiplier;
                    }
                }
            }
            
            foreach (var entity in weaponsToChange)
            {
                IWeaponCardBehavior behavior = CardRepository.GenerateCardBehaviorFromData(entity.card.data) as IWeaponCardBehavior;
                // && binds tighter than ||, so this reads: no card area, or an area that is
                // neither the hand, the Board nor Details. Such weapons lose their per-card
                // modifier and sticky offset, except a GameEntity with a CardMove still in
                // progress. Simulation entities always lose them.
                if (!entity.hasCardArea || entity.cardArea.Area != global::Base.Card.CardArea.HeroWeaponHand
                                        && entity.cardArea.Area != global::Base.Card.CardArea.Board
                                        && entity.cardArea.Area != global::Base.Card.CardArea.Details)
                {
                    if (entity.hasAttackValueModifier)
                    {
                        if (!(entity is GameEntity gameEntity) || !gameEntity.hasCardMove)
                        {
                            entity.RemoveAttackValueModifier();
                        }
                    }
                    
                    if (entity.hasStickyOffset)
                    {
                        if (!(entity is GameEntity gameEntity) || !gameEntity.hasCardMove)
                        {
                            entity.RemoveStickyOffset();
                        }
                    }
                }

                // A result that is not an int means the weapon has no attack value right now, and
                // the else branch removes any stale final value.
                var initialOutcome = behavior.TryGetResolvedAttackValue(entity , context);

                if (initialOutcome is int v)
                {
                    var bonusAttack = 0;
                    if (entity.hasAttackValueModifier)
                    {
                        bonusAttack += entity.attackValueModifier.modifier;
                    }

                    // Example: resolved 3, card modifier 1 and global bonus 2 give 6. The behavior
                    // may adjust that, and the result is clamped at 0. A modifier removed just
                    // above no longer counts here.
                    var unmodified = v + bonusAttack + globalBonusAttackValue;
                    var afterModifierValue = Math.Max(0, behavior.AfterAttackModifiersModifier(entity, context, unmodified));

                    var quick = behavior.IsQuickAttack;
                    var slow = behavior.IsSlowAttack;
                    // A slow hammer loses its slowness while the KramersPendant buff is active and
                    // any flipped hero trap lies on the board.
                    if (slow && behavior is BasicHammerCardBehavior && context.FilterBuffs<KramersPendantBuff>().Any())
                    {
                        if (context._GetCardsWithCardArea(global::Base.Card.CardArea.Board).Any(c => c.isCardFlipped && c.GetCardType() == CardType.HeroTrap))
                        {
                            slow = false;
                        }
                    }

                    // The component is replaced only when value or a speed flag differs, so
                    // Entitas replace events do not fire on every recalculation.
                    if (!entity.hasFinalAttackValue
                        || entity.finalAttackValue.value != afterModifierValue
                        || entity.finalAttackValue.quickAttack != quick
                        || entity.finalAttackValue.slowAttack != slow)
                    {
                        var attackType = behavior.GetResolvedAttackType(entity, context);
                        entity.ReplaceFinalAttackValue(afterModifierValue, attackType, quick, slow);
                    }
                }
                else
                {
                    if (entity.hasFinalAttackValue)
                    {
                        entity.RemoveFinalAttackValue();
                    }
                }
            }

            // Spells get no value calculation in this method, only the sticky-offset cleanup
            // below. The lists mirror the weapon ones so the same ordering applies.
            var spellsOnGear = context._GetAllCards()
                .Where(e => e.GetCardType() == CardType.HeroSpell
                            && e.hasCardInPileIndex && e.hasCardArea &&
                            e.cardArea.Area == global::Base.Card.CardArea.HeroWeaponHand)
                .OrderByDescending(e => e.cardInPileIndex.index)
                .ToList();

            var spellsOnBoard = context._GetAllCards()
                .Where(e => e.GetCardType() == CardType.HeroSpell
                            && e.hasCardArea && e.cardArea.Area == global::Base.Card.CardArea.Board)
                .OrderByDescending(e => e.boardLocation.location.GetSortIndex());

            var spellsNotYetUsed = context._GetAllCards()
                .Where(e => e.GetCardType() == CardType.HeroSpell
                            && !spellsOnGear.Any(w => w.iD.value == e.iD.value)
                            && !spellsOnBoard.Any(w => w.iD.value == e.iD.value));

            var spellsToChange = spellsOnGear
                .Concat(spellsOnBoard)
                .Concat(spellsNotYetUsed);
            
            foreach (var entity in spellsToChange)
            {
                // Same precedence as the weapon check: cards outside the hand, the Board and
                // Details lose their sticky offset unless a game-side CardMove is running.
                if (!entity.hasCardArea || entity.cardArea.Area != global::Base.Card.CardArea.HeroWeaponHand
                                        && entity.cardArea.Area != global::Base.Card.CardArea.Board
                                        && entity.cardArea.Area != global::Base.Card.CardArea.Details)
                {
                    if (entity.hasStickyOffset)
                    {
                        if (!(entity is GameEntity gameEntity) || !gameEntity.hasCardMove)
                        {
                            entity.RemoveStickyOffset();
                        }
                    }
                }
            }
            
            // Armor is valued in HeroArmorStack, the Board and Details. The defense is resolved
            // before a stale modifier may be removed, but the modifier is read afterwards, so a
            // removed one is not added.
            foreach (var entity in context._GetAllCards().Where(e => e.GetCardType() == CardType.HeroArmor))
            {
                BasicArmorCardBehavior behavior = CardRepository.GenerateCardBehaviorFromData(entity.card.data) as BasicArmorCardBehavior;
                
                var initialOutcome = behavior.TryGetResolvedDefenseValue(entity, context);

                if (!entity.hasCardArea || entity.cardArea.Area != global::Base.Card.CardArea.HeroArmorStack
                                        && entity.cardArea.Area != global::Base.Card.CardArea.Board
                                        && entity.cardArea.Area != global::Base.Card.CardArea.Details)
                {
                    if (entity.hasDefenseValueModifier)
                    {
                        if (!(entity is GameEntity gameEntity) || !gameEntity.hasCardMove)
                        {
                            entity.RemoveDefenseValueModifier();
                        }
                    }
                }

                if (initialOutcome is int v)
                {
                    var bonusDefense = 0;
                    if (entity.hasDefenseValueModifier)
                    {
                        bonusDefense += entity.defenseValueModifier.modifier;
                    }
                    // The global armor buff is added per armor card and only when the card
                    // resolves to a number. Example: base 2, card modifier 1 and buff +1 give 4.
                    // Unlike weapon attack, no clamp at 0 is applied.
                    if (context.GlobalBuffsEntity != null)
                    {
                        bonusDefense += context.FilterBuffs<ModifyArmorDefenseBuff>().Sum(b => b.Modifier);
                    }                    

                    var unmodified = v + bonusDefense;
                    if (!entity.hasFinalDefenseValue
                        || entity.finalDefenseValue.value != unmodified)
                    {
                        entity.ReplaceFinalDefenseValue(unmodified);
                    }
                }
                else
                {
                    if (entity.hasFinalDefenseValue)
                    {
                        entity.RemoveFinalDefenseValue();
                    }
                }
            }

            // By default this is the top weapon, or null when a spell lies on top. An attack in
            // progress overrides it, but only while that weapon is still in the hand.
            IGameOrSimEntity effectiveWeapon = GetTopHeroWeapon(context);
            if (context.HeroEntity.hasAttackingWithWeapon)
            {
                var weapon = context._GetEntityWithID(context.HeroEntity.attackingWithWeapon.withWeapon);
                if (weapon != null && weapon.hasCardArea && weapon.cardArea.Area == global::Base.Card.CardArea.HeroWeaponHand)
                {
                    effectiveWeapon = weapon;
                }
            }

            // Without an effective weapon carrying a final value, the hero gets 0 Physical attack
            // with neither quick nor slow.
            var attackValue = 0;
            var hitType = AttackType.Physical;
            var quickAttack = false;
            var slowAttack = false;
            if (effectiveWeapon != null && effectiveWeapon.hasFinalAttackValue)
            {
                attackValue = effectiveWeapon.finalAttackValue.value;
                hitType = effectiveWeapon.finalAttackValue.attackType;
                quickAttack = effectiveWeapon.finalAttackValue.quickAttack;
                slowAttack = effectiveWeapon.finalAttackValue.slowAttack;
            }

            // Same change-only replacement as for weapons, comparing all four fields.
            if (!context.HeroEntity.hasAttackValue
                || context.HeroEntity.attackValue.value != attackValue
                || context.HeroEntity.attackValue.attackType != hitType
                || context.HeroEntity.attackValue.slowAttack != slowAttack
                || context.HeroEntity.attackValue.quickAttack != quickAttack)
            {
                context.HeroEntity.ReplaceAttackValue(attackValue, hitType, quickAttack, slowAttack);
            }

            // Hero defense is the sum of final defense over the whole armor stack; cards without
            // one count as 0. Example: 3 and 2 give 5.
            var currentHeroArmor = context._GetCardsWithCardArea(global::Base.Card.CardArea.HeroArmorStack)
                .Sum(c => c.hasFinalDefenseValue ? c.finalDefenseValue.value : 0);
            if (!context.HeroEntity.hasDefenseValue || context.HeroEntity.defenseValue.value != currentHeroArmor)
            {
                context.HeroEntity.ReplaceDefenseValue(currentHeroArmor);
            }
            
            // The spell target follows the topmost spell. Here the component is replaced without
            // comparing, and it is removed when there is no top spell or its behavior is not a
            // BasicSpellCardBehavior.
            var effectiveSpell = GetTopHeroSpell(context);
            if (effectiveSpell != null)
            {
                var behavior = CardRepository.GenerateCardBehaviorFromData(effectiveSpell.card.data) as BasicSpellCardBehavior;
                if (behavior != null)
                {
                    context.HeroEntity.ReplaceFinalSpellTarget(behavior.SpellTarget, behavior.IsQuickCast, behavior.IsSlowCast);
                }
                else if (context.HeroEntity.hasFinalSpellTarget)
                {
                    context.HeroEntity.RemoveFinalSpellTarget();
                }
            }
            else if (context.HeroEntity.hasFinalSpellTarget)
            {
                context.HeroEntity.RemoveFinalSpellTarget();
            }

            // For rituals only the Board and Details keep the sticky offset. A ritual elsewhere,
            // including the hand, loses it unless a game-side CardMove is running.
            var scrolls = context._GetAllCards().Where(e => e.GetCardType() == CardType.HeroRitual);
            var scrollsNotInHandOrBoard = scrolls.Where(scroll => !scroll.hasCardArea ||
                                                                 scroll.cardArea.Area != global::Base.Card.CardArea.Board &&
                                                                 scroll.cardArea.Area != global::Base.Card.CardArea.Details);
            foreach (var entity in scrollsNotInHandOrBoard)
            {
                if (entity.hasStickyOffset)
                {
                    if (!(entity is GameEntity gameEntity) || !gameEntity.hasCardMove)
                    {
                        entity.RemoveStickyOffset();
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes final defense and attack for enemies on the Board or in the DrawPile from
        /// base values, per-card modifiers and the two global enemy buffs.
        /// </summary>
        public static void RecalculateEnemyDefenseAndAttack(IGameOrSimContext context)
        {
            var bonusEnemyDefense = 0;
            if (context.GlobalBuffsEntity != null)
            {
                bonusEnemyDefense += context.FilterBuffs<ModifyEnemyArmorBuff>().Sum(b => b.Modifier);
            }
            var bonusEnemyAttack = 0;
            if (context.GlobalBuffsEntity != null)
            {
                bonusEnemyAttack += context.FilterBuffs<ModifyEnemyAttackBuff>().Sum(b => b.Modifier);
            }

            foreach (var entity in context._GetAllCards()
                .Where(e => e.isEnemy && (e.cardArea.Area == global::Base.Card.CardArea.Board || e.cardArea.Area == global::Base.Card.CardArea.DrawPile)))
            {
                var bonusDefense = 0;
                if (entity.hasDefenseValueModifier)
                {
                    bonusDefense += entity.defenseValueModifier.modifier;
                }

                // Defense is clamped at 0. Example: base 1, global -3 and card modifier 0 give 0.
                var unmodifiedDefense = Math.Max(0, entity.defenseValue.value + bonusEnemyDefense + bonusDefense);
                if (!entity.hasFinalDefenseValue
                    || entity.finalDefenseValue.value != unmodifiedDefense)
                {
                    entity.ReplaceFinalDefenseValue(unmodifiedDefense);
                }

                int resolvedAttackValue;
                // Buffs apply only when base attack is above 0, so an enemy with 0 attack stays at
                // 0 even under positive buffs. No lower clamp is applied: base 2 with -5 gives -3.
                if (entity.hasAttackValue && entity.attackValue.value > 0)
                {
                    var bonusAttack = 0;
                    if (entity.hasAttackValueModifier)
                    {
                        bonusAttack += entity.attackValueModifier.modifier;
                    }

                    resolvedAttackValue = entity.attackValue.value + bonusEnemyAttack + bonusAttack;
                }
                else
                {
                    resolvedAttackValue = 0;
                }

                // Enemies without an attack value fall back to Physical.
                var attackType = entity.hasAttackValue ? entity.attackValue.attackType : AttackType.Physical;

                if (!entity.hasFinalAttackValue
                    || entity.finalAttackValue.value != resolvedAttackValue
                    || entity.finalAttackValue.attackType != attackType)
                {
                    // Enemy final attacks are always stored as neither quick nor slow.
                    entity.ReplaceFinalAttackValue(resolvedAttackValue, attackType, false, false);
                }
            }
        }

        /// <summary>
        /// A boss is immune while any non-boss enemy is on the board, or while the hero's room
        /// state is Summary. It is vulnerable only when neither holds.
        /// </summary>
        public static void RecalculateBossImmunity(IGameOrSimContext context)
        {
            var aliveBoss = HasAliveBoss(context);
            if (aliveBoss != null)
            {
                var enemyOnField = context._GetEnemyCardsOnBoard(false).Where(e => !e.isBoss);
                // A hero without a room state is treated like the Summary state, so the boss stays
                // immune.
                var noEntitiesAtHeroLocation = context.HeroEntity.hasHeroRoomState ? context.HeroEntity.heroRoomState.state == HeroRoomState.Summary : true;
                var state = enemyOnField.Any() || noEntitiesAtHeroLocation;

                if (aliveBoss is GameEntity game)
                {
                    if (!state && game.hasBossImmunity && game.hasBoardLocation && game.isCardFlipped)
                    {
                        game.AppendAnimationTrigger(new AnimationTrigger("loseBossImmunity"));
                        context.AppendSoundTrigger(new SoundTrigger("debuff"));
                    }
                }
                aliveBoss.hasBossImmunity = state;
            }
        }

        /// <summary>
        /// Lazy iterator: nothing happens until enumerated. It first yields destroy actions for
        /// every soaringShield card in the hand. Then, if the buff is active and the top armor is a
        /// shield, it yields one creation of a new soaringShield. That second check reads state
        /// when enumeration reaches it.
        /// </summary>
        public static IEnumerable<IActionData> RecalculateSoaringShields(IGameOrSimContext context)
        {
            var soaringShieldsOnHand =
                context._GetCardsWithCardArea(global::Base.Card.CardArea.HeroWeaponHand)
                    .Where(e => e.card.data.BaseID == "soaringShield");
            foreach (var soaringShield in soaringShieldsOnHand)
            {
                yield return new DestroyCardAction(soaringShield.iD.value, DestroyCardReason.Other, true, false, true);
            }

            if (context.FilterBuffs<SoaringShieldsBuff>().Any())
            {
                var topArmor = GetTopHeroArmor(context);
                if (topArmor != null && CardRepository.GenerateCardBehaviorFromData(topArmor.card.data) is BasicShieldCardBehavior)
                {
                    // Each buff adds Modifier + 2, then 2 is subtracted once. Example: one buff
                    // with 0 gives 0; buffs with 0 and 1 give (2 + 3) - 2 = 3. The result is
                    // capped at GlobalMaxUpgrade.
                    var bonus = context.FilterBuffs<SoaringShieldsBuff>().Select(b => b.Modifier + 2).Sum() - 2;
                    bonus = Math.Min(bonus, UpgradeableCardBehavior.GlobalMaxUpgrade);
                    yield return (new CreateCardOnHeroAction(new CardDataID("soaringShield", bonus), true,
                        e =>
                        {
                            // Links the new card to the armor it was spawned from; the callback
                            // itself queues nothing more.
                            e.AddSoaringShieldReference(topArmor.iD.value);
                            return NoopAction.Instance;
                        }));
                }
            }
        }
        
        /// <summary>
        /// Returns an empty string for entities without a card or whose behavior is not armor;
        /// otherwise the armor behavior formats the text.
        /// </summary>
        public static string GetTextualDefenseValue(IGameOrSimEntity armor)
        {
            if (!armor.hasCard)
            {
                return "";
            }
            
            BasicArmorCardBehavior card = CardRepository.GenerateCardBehaviorFromData(armor.card.data) as BasicArmorCardBehavior;
            if (card != null)
            {
                return card.GetTextualDefenseValue(armor);
            }

            return "";
        }

        /// <summary>
        /// The reachability check runs when the action executes, not when it is built. If the
        /// target has lost reachableVia by then, it finishes with no moves. Otherwise it walks the
        /// hero one MoveCardOnBoardAction per point of smoothedOnTargetPath, using the hero ID from
        /// the captured gameContext.
        /// </summary>
        public static IActionData MoveHeroOntoActions(IGameOrSimContext gameContext, IGameOrSimEntity reachableEntity)
        {
            return new WrapperAction((context, payload) =>
            {
                if (!reachableEntity.hasReachableVia) return ActionResultFinished.Simple;

                return new ActionResultFinished(new SequenceAction(reachableEntity.reachableVia.smoothedOnTargetPath
                    .Select(p => new MoveCardOnBoardAction(gameContext.HeroEntity.iD.value, p, MoveReason.Walk))));
            });
        }

        /// <summary>
        /// Same deferred pattern, walking the lineOfSightVia path of the target.
        /// </summary>
        public static IActionData MoveHeroIntoLineOfSightActions(IGameOrSimEntity hero, IGameOrSimEntity reachableEntity)
        {
            return new WrapperAction((context, payload) =>
            {
                if (!reachableEntity.hasLineOfSightVia) return ActionResultFinished.Simple;

                return new ActionResultFinished(new SequenceAction(reachableEntity.lineOfSightVia.smoothedPath
                    .Select(p => new MoveCardOnBoardAction(hero.iD.value, p, MoveReason.Walk))));
            });
        }

        /// <summary>
        /// Same deferred pattern along the 8-direction line-of-sight path.
        /// </summary>
        public static IActionData MoveHeroIntoLineOfSight8DirectionActions(IGameOrSimEntity hero, IGameOrSimEntity reachableEntity)
        {
            return new WrapperAction((context, payload) =>
            {
                if (!reachableEntity.hasLineOfSight8DirectionVia) return ActionResultFinished.Simple;

                return new ActionResultFinished(new SequenceAction(reachableEntity.lineOfSight8DirectionVia.smoothedPath
                    .Select(p => new MoveCardOnBoardAction(hero.iD.value, p, MoveReason.Walk))));
            });
        }
        
        /// <summary>
        /// Same deferred pattern, stopping beside the target via the 4-neighbour path.
        /// </summary>
        public static IActionData MoveHeroNextToActions(IGameOrSimEntity hero, IGameOrSimEntity reachableEntity)
        {
            return new WrapperAction((context, payload) =>
            {
                if (!reachableEntity.hasReachableVia) return ActionResultFinished.Simple;
                
                return new ActionResultFinished(new SequenceAction(reachableEntity.reachableVia.smoothed4NeighborPath
                    .Select(p => new MoveCardOnBoardAction(hero.iD.value, p, MoveReason.Walk))));
            });
        }
        
        
        /// <summary>
        /// Same deferred pattern along the approachable8Neighbor path.
        /// </summary>
        public static IActionData MoveHeroNextTo8NeighborActions(IGameOrSimEntity hero, IGameOrSimEntity reachableEntity)
        {
            return new WrapperAction((context, payload) =>
            {
                if (!reachableEntity.hasApproachable8Neighbor) return ActionResultFinished.Simple;

                return new ActionResultFinished(new SequenceAction(reachableEntity.approachable8Neighbor.smoothedPath
                    .Select(p => new MoveCardOnBoardAction(hero.iD.value, p, MoveReason.Walk))));
            });
        }

        /// <summary>
        /// Makes 1 + sum of AdditionalExertsBuff modifiers attempts. Each attempt succeeds when
        /// hero defense is at least exert, records the outcome in run stats and yields the action
        /// with its success flag. Because this is an iterator, defense is read each time it
        /// advances. Example: exert 3, defense 5 and one buff of 1 give two tries.
        /// </summary>
        public static IEnumerable<(IActionData, bool)> TryExert(int exert, IGameOrSimContext context)
        {
            var numTries = 1 + context.FilterBuffs<AdditionalExertsBuff>().Select(b => b.Modifier).Sum();
            for (var i = 0; i < numTries; i++)
            {
                if (context.HeroEntity.defenseValue.value >= exert) {
                    context.UpdateDungeonRunStats(old => old.Update("exertSuccess", 1));
                    yield return (new SequenceAction(
                            new TriggerAnimationAction(context.HeroEntity.iD.value, new AnimationTrigger("exert")),
                            new HeroBlocksWithArmorAction(exert, true),
                            new SuccessfulExertPlaceholderAction(exert),
                            new DelayAction(10)),
                        true);
                }
                else
                {
                    context.UpdateDungeonRunStats(old => old.Update("exertFailed", 1));
                    yield return (new SequenceAction(
                            new TriggerSoundAction("fizzled"), 
                            new TriggerAnimationAction(context.HeroEntity.iD.value, new AnimationTrigger("exertFailed")),
                            new FailedExertPlaceholderAction(exert),
                            new DelayAction(20)),
                        false);
                }
            }
        }

        /// <summary>
        /// Spreads lightning from the source's tile across a 4-connected region of conductive
        /// entities and hurts everything in it. Superconductor buffs lower the damage but add
        /// repeat pulses. It yields nothing if the source is not on the board.
        /// </summary>
        public static IEnumerable<IActionData> TriggerLightning(IGameOrSimEntity source, int damage, IGameOrSimContext context,
            HurtSource hurtSource, params IGameOrSimEntity[] immune)
        {
            if (!source.hasBoardLocation) yield break;
            
            var traversed = new HashSet<BoardLocation>();
            var found = new List<BoardLocation>();
            var lootConducts = context.FilterBuffs<TriboElectricityBuff>().Any();

            // Resets traversed and found on every call, so each pulse recomputes the region
            // against the board as it is at that moment.
            void FindAllConductedTibo(BoardLocation l)
            {
                traversed = new HashSet<BoardLocation>();
                found = new List<BoardLocation>();

                // Depth-first fill that visits each location once. A tile joins found only if it
                // holds a qualifying card, and spreading stops at tiles without one. Neighbours
                // are visited in sort-index order, so found has a deterministic order.
                void TraverseConductive(BoardLocation location, bool checkConductivity)
                {
                    if (traversed.Contains(location)) return;

                    traversed.Add(location);
                    if (context._GetCardsWithBoardLocation(location)
                        .ToList()
                        .Where(e => !checkConductivity || IsConductiveEntity(e))
                        .Any())
                    {
                        found.Add(location);
                        foreach (var n in location.Get4Neighbors().OrderBy(neighbor => neighbor.GetSortIndex()))
                        {
                            TraverseConductive(n, true);
                        }
                    }
                }

                // The origin is tested without the conductivity rule: any card standing there
                // starts the spread.
                TraverseConductive(l, false);
            }

            // Must be face-up. Anything with health conducts; without health, only lightning rods
            // do, plus hero structures while the TriboElectricity buff is active.
            bool IsConductiveEntity(IGameOrSimEntity e)
            {
                if (!e.isCardFlipped)
                {
                    return false;
                }

                if (!e.hasHealth)
                {
                    if (!lootConducts || e.GetCardType() != CardType.HeroStructure)
                    {
                        return e.hasCard && e.card.data.BaseID == "lightningRod";
                    }
                }

                return true;
            }

            // One pulse: damage is raised by the HeroLightningDamage buffs and by 1 for each
            // flipped lightning rod on the board. Example: 2 base, a +1 buff and two rods give 5.
            // Buff source cards are activated for the pulse and deactivated after it.
            IEnumerable<IActionData> TraverseConduct(BoardLocation sourceLocation, int innerDamage)
            {
                FindAllConductedTibo(sourceLocation);

                var bDamageBuff = context.FilterBuffs<HeroLightningDamageBuff>();
                foreach (var b in bDamageBuff)
                {
                    yield return new ActivateCardAction(b.Source, true);
                }

                innerDamage += bDamageBuff.Select(bb => bb.Modifier).Sum();
                innerDamage += context._GetCardsWithCardArea(global::Base.Card.CardArea.Board).Where(c => c.card.data.BaseID == "lightningRod" && c.isCardFlipped).Count();
                
                yield return new TriggerAnimationAction(context._GetBoardLocationEntity(sourceLocation).iD.value,
                    new AnimationTrigger("lightningSource"));
                yield return new TriggerAnimationAction(source.iD.value, new AnimationTrigger("triggerLightning"));
                yield return new TriggerSoundAction("triggerLightning");
                yield return new DelayAction(10);

                // Every found location is hit in order. Entities listed in immune are excluded by
                // the predicate, and each hit plays its own sound, animation and delay.
                yield return new SequenceAction(found.Select(
                        l => new AffectCardAndLocationAction(l, false, e=> !immune.Contains(e),
                            e => new HurtTargetAction(((IIDEntity)e).iD.value, innerDamage, hurtSource, HurtType.Lightning),
                            e => new SequenceAction(
                                new TriggerSoundAction("lightning"),
                                new TriggerAnimationAction(e.iD.value, new AnimationTrigger("lightning")),
                                new DelayAction(10)
                                ))));
                foreach (var b in bDamageBuff)
                {
                    yield return new DeactivateCardAction(b.Source);
                }
            }
            
            var origin = source.boardLocation.location;
            // Each Superconductor buff lowers the base damage by 1, floored at 0, before any
            // pulse. Pulse bonuses are added on a copy, so damage does not grow between pulses.
            var bullfrogsBuff = context.FilterBuffs<SuperconductorBuff>();
            
            foreach (var b in bullfrogsBuff)
            {
                damage = Math.Max(damage - 1, 0);
                yield return new ActivateCardAction(b.Source, true);
            }
            foreach (var action in TraverseConduct(origin, damage))
            {
                yield return action;
            }
            
            var delayFactor = 1;
            // The k-th buff adds 2^(k-1) repeat pulses. Example: two buffs on 3 damage give 1
            // damage over 1 + 1 + 2 = 4 pulses.
            foreach (var bb in bullfrogsBuff)
            {
                for (var i = 0; i < delayFactor; i++)
                {
                    yield return new DelayAction(20);
                    foreach (var action in TraverseConduct(origin, damage))
                    {
                        yield return action;
                    }
                }
                delayFactor *= 2;
                yield return new DeactivateCardAction(bb.Source);
            }
        }
        
        /// <summary>
        /// Returns every board enemy tied at the highest health, ordered by board sort index, or an
        /// empty sequence when there are none.
        /// </summary>
        public static IEnumerable<IGameOrSimEntity> GetHighestHPMonsters(IGameOrSimContext context)
        {
            var highestHealth = 0;
            var enemies = context._GetEnemyCardsOnBoard(true);
            var healths = enemies.Select(c => c.health.value);
            if (!healths.Any())
            {
                return Enumerable.Empty<IGameOrSimEntity>();
            }

            highestHealth = healths.Max();
            return context._GetEnemyCardsOnBoard(true)
                .Where(c => c.health.value == highestHealth)
                .OrderBy(c => c.boardLocation.location.GetSortIndex());
        }
        
        /// <summary>
        /// The hero is targetable only when present, face-up and not holding positive stealth.
        /// </summary>
        public static bool CanHeroBeTargetedByMonster(IGameOrSimEntity hero)
        {
            return 
                hero != null 
                && hero.isCardFlipped
                && (!hero.hasStealth || !(hero.stealth.value > 0));
        }

        /// <summary>
        /// Consumes the enemy's telegraphed move. Off the board it is pushed off; onto an empty
        /// tile it walks and is marked moved this turn. Onto an occupied tile it is bounced back,
        /// and each PiezoRing buff then fires lightning from the hero, with the hero immune.
        /// </summary>
        public static IEnumerable<IActionData> MoveAccordingToTelegraphed(IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (card.hasTelegraphedMove && card.hasBoardLocation)
            {
                var direction = card.telegraphedMove.direction;
                var targetedLocation = card.boardLocation.location + direction;
                var targetedCards = context._GetCardsWithBoardLocation(targetedLocation);
                // The move is removed before the sleeping check, so a sleeping enemy loses its
                // planned move without acting on it.
                card.RemoveTelegraphedMove();

                if (card.hasSleeping) yield break;

                if (!targetedLocation.IsValid())
                {
                    yield return new OnPushOffBoardAction(card.iD.value, direction);
                    yield break;
                }

                if (targetedCards.Empty())
                {
                    card.isMovedThisTurn = true;
                    yield return new MoveCardOnBoardAction(card.iD.value, targetedLocation, MoveReason.Walk);
                }
                // Bop it one tile back
                else
                {
                    if (context.FilterBuffs<TripwiresBuff>().Any())
                    {
                        // With Tripwires the bounce becomes a push whose distance is the sum of
                        // all Tripwires modifiers.
                        var pushDistance = context.FilterBuffs<TripwiresBuff>().Select(b => b.Modifier).Sum();
                        yield return new PushAction(card.iD.value, pushDistance, direction, false);
                    }
                    else
                    {
                        yield return new SmallBopAction(card.iD.value, direction);
                    }

                    if (context.FilterBuffs<PiezoRingBuff>().Any())
                    {
                        foreach (var buff in context.FilterBuffs<PiezoRingBuff>())
                        {
                            foreach (var action in TriggerLightning(context.HeroEntity, buff.Modifier, context, HurtSource.Trinket, context.HeroEntity))
                            {
                                yield return action;
                            }

                            yield return new DelayAction(20);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first entity carrying card, area, enemy, boss and boss-phase components in
        /// whichever context is active, or null. Health is not checked.
        /// </summary>
        public static IGameOrSimEntity HasAliveBoss(IGameOrSimContext context)
        {
            return context.ContextAware(ga =>
                {
                    return ga.GetGroup(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea, GameMatcher.Enemy, GameMatcher.Boss, GameMatcher.BossPhase))
                        .AsEnumerable().FirstOrDefault();
                },
                sa =>
                {
                    return sa.GetGroup(SimMatcher.AllOf(SimMatcher.Card, SimMatcher.CardArea, SimMatcher.Enemy, SimMatcher.Boss, SimMatcher.BossPhase))
                        .AsEnumerable().FirstOrDefault();
                });
        }

        /// <summary>
        /// At run time, flips every face-down board card the hero can reach, nearest first by
        /// unsmoothed path length, as a parallel action staggered by 10.
        /// </summary>
        public static IActionData CardFlipActions()
        {
            return new WrapperAction((context, payload) =>
            {
                var actions = new List<IActionData>();
                foreach (var entity in context.GameOrSimContext
                    ._GetCardsWithCardArea(global::Base.Card.CardArea.Board)
                    .Where(card => !card.isCardFlipped && card.hasReachableVia)
                    .OrderBy(c => c.reachableVia.unsmoothedOnTargetPath.Length))
                {
                    actions.Add(new FlipCardAction(entity.iD.value, true));
                }

                return new ActionResultFinished(ActionService.CreateStaggeredParallelAction(actions, 10));
            });
        }
        
        /// <summary>
        /// Defers the reachability recomputation to when the action runs; the optional grid is
        /// passed through unchanged.
        /// </summary>
        public static IActionData RecalculateReachableViaActions(TilePathNode[,] pathingGrid = null)
        {
            return new WrapperAction((context, payload) =>
            {
                PathService.RecalculateReachableVia(context.GameOrSimContext, pathingGrid);
                return ActionResultFinished.Simple;
            });
        }

        /// <summary>
        /// Clears every telegraphed move, then recomputes one for each enemy whose behavior moves.
        /// The first loop copies to an array because removing the component changes group
        /// membership while iterating.
        /// </summary>
        public static IActionData CalculateTelegraphedMovesAction()
        {
            return new WrapperAction((context, payload) =>
            {
                foreach (var entity in context.GameOrSimContext.GetEntities(GameMatcher.TelegraphedMove, SimMatcher.TelegraphedMove).ToArray())
                {
                    entity.RemoveTelegraphedMove();
                }
                
                foreach (var entity in context.GameOrSimContext.GetEntities(GameMatcher.Enemy, SimMatcher.Enemy))
                {
                    IAIMovingCardBehavior behavioral = CardRepository.GenerateCardBehaviorFromData(entity.card.data) as IAIMovingCardBehavior;

                    if (behavioral != null)
                    {
                        var move = BasicMonsterCardBehavior.CalculateTelegraphedMove(behavioral.MovementType, context.GameOrSimContext.HeroEntity, entity, context.GameOrSimContext);
                        if (move != null)
                        {
                            entity.AddTelegraphedMove(move.Value);
                        }
                    }
                }

                return ActionResultFinished.Simple;
            });
        }

        /// <summary>
        /// Rebuilds three markers from scratch: card interactability, spell targetability and
        /// teleportable tiles. After a lost run on the game side it returns once card
        /// interactability is cleared, leaving the other two flags untouched.
        /// </summary>
        public static IActionData RecalculateInteractableActions()
        {
            return new WrapperAction((context, payload) =>
            {
                foreach (var ge in context.GameOrSimContext.GetEntities(GameMatcher.CardInteractable, SimMatcher.CardInteractable).ToArray())
                {
                    ge.RemoveCardInteractable();
                }

                if (context.GameOrSimContext is GameContext game && game.isRunLost)
                {
                    return ActionResultFinished.Simple;
                }

                var uninteracted = context.GameOrSimContext._GetCardsWithCardArea(global::Base.Card.CardArea.Board)
                    .Where(e => e.hasBoardLocation && e.isCardFlipped);

                // Both use the strict topmost rule on the shared hand, so at most one of topWeapon
                // and topSpell is non-null.
                var topWeapon = CombatService.GetTopHeroWeapon(context.GameOrSimContext);
                var topSpell = CombatService.GetTopHeroSpell(context.GameOrSimContext);

                foreach (var e in uninteracted)
                {
                    var behavior = CardRepository.GenerateCardBehaviorFromData(e.card.data);
                    
                    // A null path means the card cannot be interacted with using the current top
                    // weapon or spell.
                    var useableVia = behavior.AllowsInteractionVia(e, topWeapon, topSpell, context.GameOrSimContext);

                    if (useableVia != null)
                    {
                        var byTeleportInsteadOfWalk = behavior.InteractionByTeleport(e, topWeapon, topSpell, context.GameOrSimContext);
                        
                        e.AddCardInteractable(useableVia, byTeleportInsteadOfWalk);
                    }
                }

                foreach (var ge in context.GameOrSimContext.GetEntities(GameMatcher.SpellInteractable, SimMatcher.SpellInteractable).ToArray())
                {
                    ge.isSpellInteractable = false;
                }

                if (topSpell != null)
                {
                    var behavior = CardRepository.GenerateCardBehaviorFromData(topSpell.card.data) as BasicSpellCardBehavior;
                    if (behavior != null)
                    {
                        // Tests every board location that carries a card or is a tile entity
                        // against the top spell's targeting rule.
                        foreach (var e in context.GameOrSimContext.GetEntities(GameMatcher.BoardLocation, SimMatcher.BoardLocation)
                            .Where(e => e.hasCard || e.hasBoardLocationEntity))
                        {
                            if (behavior.IsValidTarget(context.GameOrSimContext.HeroEntity, topSpell, e,
                                e.boardLocation.location, context.GameOrSimContext))
                            {
                                e.isSpellInteractable = true;
                            }
                        }
                    }
                }

                foreach (var ge in context.GameOrSimContext.GetEntities(GameMatcher.TeleportableLocation, SimMatcher.TeleportableLocation).ToArray())
                {
                    ge.isTeleportableLocation = false;
                }
                
                // Teleport targets exist only while the hero has a positive teleport counter. They
                // are empty tiles the hero cannot reach by walking.
                if (context.GameOrSimContext.HeroEntity != null && context.GameOrSimContext.HeroEntity.hasTeleportCounter && context.GameOrSimContext.HeroEntity.teleportCounter.value > 0)
                {
                    foreach (var e in context.GameOrSimContext.GetEntities(GameMatcher.BoardLocationEntity, SimMatcher.BoardLocationEntity)
                        .Where(e => e.hasBoardLocation && !e.hasReachableVia && !context.GameOrSimContext._GetCardsWithBoardLocation(e.boardLocation.location).Any()))
                    {
                        e.isTeleportableLocation = true;
                    }
                }

                return ActionResultFinished.Simple;
            });
        }
        
        /// <summary>
        /// At run time, collects the distinct card data of face-up board cards and every hero pile
        /// listed. It passes them with the hero class and 1 to EnsureCardLevel on the loaded meta
        /// save, then saves the result.
        /// </summary>
        public static IActionData UpdateCardLevels(string heroClass)
        {
            return new WrapperAction((context, payload) =>
            {
                var cardIds = context.GameOrSimContext._GetCardsWithCardArea(global::Base.Card.CardArea.Board)
                    .Where(c => c.isCardFlipped)
                    .Concat(
                context.GameOrSimContext._GetCardsWithCardArea(global::Base.Card.CardArea.HeroArmorStack))
                    .Concat(
                context.GameOrSimContext._GetCardsWithCardArea(global::Base.Card.CardArea.HeroWeaponHand))
                    .Concat(
                context.GameOrSimContext._GetCardsWithCardArea(global::Base.Card.CardArea.HeroEquipment))
                    .Concat(
                context.GameOrSimContext._GetCardsWithCardArea(global::Base.Card.CardArea.DeadPile))
                    .Concat(
                context.GameOrSimContext._GetCardsWithCardArea(global::Base.Card.CardArea.DiscardPile))
                    .Select(c => c.card.data)
                    .Distinct();

                var save = MetaSaveSystem.LoadOrDefault();
                MetaSaveSystem.Save(save.EnsureCardLevel(cardIds, heroClass, 1));
                
                return ActionResultFinished.Simple;
            });
        }
    }
}
