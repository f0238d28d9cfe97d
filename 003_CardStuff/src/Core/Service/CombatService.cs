/*
 * Computes combat numbers for the hero and for weapon, armor, spell and enemy cards, and builds
 * the action sequences for hero moves, exerts, lightning and telegraphed enemy moves. The pile
 * helpers treat the card with the lowest cardInPileIndex as the top of a pile.
 * RecalculateAttackAndDefenseValues resolves each weapon's and armor's final value from its
 * behavior, its own modifier and global buffs. It then derives the hero's attack, defense and
 * spell target from the top gear cards, so its loops must run in the order written. Methods
 * returning IEnumerable of actions are lazy iterators: their checks and side effects happen only
 * as the caller enumerates them, and the yielded actions run later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using Core.Action;
using Core.Card;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Service;
using CardStuff.Utils;

namespace Core.Service {
    using MoreLinq;
  public static class CombatService {
    /// <summary>
    /// The top of the weapon gear pile is the card with the lowest pile index. With mustBeTopmost,
    /// a non-weapon on top hides any weapon below it and the result is null. Without it, the
    /// lowest-index weapon is returned. Example: index 0 spell and index 1 weapon gives null when
    /// true, and the index-1 weapon when false. An empty pile gives null either way.
    /// </summary>
    public static IGameOrSimEntity GetTopHeroWeapon(IGameOrSimContext gameContext, bool mustBeTopmost = true)
    {
      var currentWeapons = gameContext._GetCardsWithCardArea(CardArea.HeroGearWeapon);
      if (currentWeapons.Count == 0) return null;
      if (mustBeTopmost)
      {
        // MoreLinq's MinBy yields every card that shares the smallest index, and FirstOrDefault
        // keeps the first of them.
        var topmost = currentWeapons.MinBy(c => c.cardInPileIndex.index).FirstOrDefault();
        if (topmost == null || CardUtils.GetCardType(topmost) != CardType.Weapon) return null;
        return topmost;
      }
      return currentWeapons.Where(c => CardUtils.GetCardType(c) == CardType.Weapon).MinBy(c => c.cardInPileIndex.index).FirstOrDefault();
    }
    
    /// <summary>
    /// Mirror of GetTopHeroWeapon that uses the highest pile index as the bottom. mustBeBottommost
    /// decides whether a non-weapon at the bottom makes the result null or is skipped over.
    /// </summary>
    public static IGameOrSimEntity GetBottomHeroWeapon(IGameOrSimContext gameContext, bool mustBeBottommost = true)
    {
      var currentWeapons = gameContext._GetCardsWithCardArea(CardArea.HeroGearWeapon);
      if (currentWeapons.Count == 0) return null;
      if (mustBeBottommost)
      {
        var bottommost = currentWeapons.MaxBy(c => c.cardInPileIndex.index).FirstOrDefault();
        if (bottommost == null || CardUtils.GetCardType(bottommost) != CardType.Weapon) return null;
        return bottommost;
      }
      return currentWeapons.Where(c => CardUtils.GetCardType(c) == CardType.Weapon).MaxBy(c => c.cardInPileIndex.index).FirstOrDefault();
    }
    
    /// <summary>
    /// Spells are looked up in the weapon gear pile, the same pile that holds weapons. With
    /// mustBeTopmost, a weapon on top therefore makes this return null. The spell pass in
    /// RecalculateAttackAndDefenseValues treats the same area as the spell gear pile.
    /// </summary>
    public static IGameOrSimEntity GetTopHeroSpell(IGameOrSimContext gameContext, bool mustBeTopmost = true)
    {
      var currentSpells = gameContext._GetCardsWithCardArea(CardArea.HeroGearWeapon);
      if (currentSpells.Count == 0) return null;
      if (mustBeTopmost)
      {
        var topmost = currentSpells.MinBy(c => c.cardInPileIndex.index).FirstOrDefault();
        if (topmost == null || CardUtils.GetCardType(topmost) != CardType.Spell) return null;
        return topmost;
      }
      return currentSpells.Where(c => CardUtils.GetCardType(c) == CardType.Spell).MinBy(c => c.cardInPileIndex.index).FirstOrDefault();
    }
    
    /// <summary>
    /// Returns the lowest-index card of the armor gear pile whatever its card type, or null when
    /// the pile is empty.
    /// </summary>
    public static IGameOrSimEntity GetTopHeroArmor(IGameOrSimContext gameContext)
    {
      var currentArmor = gameContext._GetCardsWithCardArea(CardArea.HeroGearArmor);
      if (currentArmor.Count == 0) return null;
      return currentArmor.MinBy(c => c.cardInPileIndex.index).FirstOrDefault();
    }
        
    /// <summary>
    /// Sorted by ascending pile index and cut to the first n. A pile with fewer than n cards
    /// returns all of them, and n of zero or less returns none.
    /// </summary>
    public static IEnumerable<IGameOrSimEntity> GetTopNHeroArmor(IGameOrSimContext gameContext, int n) {
      return gameContext._GetCardsWithCardArea(CardArea.HeroGearArmor).OrderBy(c => c.cardInPileIndex.index).Take(n);
    }

    /// <summary>
    /// The filter runs before the lowest index is picked, so the result is the topmost matching
    /// card, not the top card tested against the filter. Returns null when nothing matches.
    /// </summary>
    public static IGameOrSimEntity GetTopCardInPile(IGameOrSimContext context,
      CardArea drawPileArea, Func<IGameOrSimEntity, bool> filter = null)
    {
      IEnumerable<IGameOrSimEntity> drawPile = context._GetCardsWithCardArea(drawPileArea);
      if (filter != null)
      {
        drawPile = drawPile.Where(e => filter(e));
      }
      return drawPile.ToList().MinBy(c => c.cardInPileIndex.index).FirstOrDefault();
    }

    /// <summary>
    /// Uses the same ordering as GetTopCardInPile and returns up to num matching cards, starting
    /// from the top.
    /// </summary>
    public static IEnumerable<IGameOrSimEntity> GetTopNCardsInPile(IGameOrSimContext context,
      CardArea drawPileArea, int num, Func<IGameOrSimEntity, bool> filter = null)
    {
      IEnumerable<IGameOrSimEntity> drawPile = context._GetCardsWithCardArea(drawPileArea);
      if (filter != null)
      {
        drawPile = drawPile.Where(e => filter(e));
      }
      return drawPile.ToList().OrderBy(c => c.cardInPileIndex.index).Take(num);
    }

    /// <summary>
    /// Equipped trinkets in ascending pile index, filtered first and then cut to num.
    /// </summary>
    public static IEnumerable<IGameOrSimEntity> GetTopNEquippedTrinkets(IGameOrSimContext context, int num, Func<IGameOrSimEntity, bool> filter = null)
    {
      IEnumerable<IGameOrSimEntity> trinkets = context._GetCardsWithCardArea(CardArea.Trinkets);
      if (filter != null)
      {
        trinkets = trinkets.Where(e => filter(e));
      }

      return trinkets.ToList().OrderBy(c => c.cardInPileIndex.index).Take(num);
    }
    
    /// <summary>
    /// Unlike the other pile helpers, this one does not copy to a list. The sort runs each time the
    /// result is enumerated and sees the area as it is at that moment.
    /// </summary>
    public static IEnumerable<IGameOrSimEntity> GetCardsInPileOrdered(IGameOrSimContext context, CardArea drawPileArea, Func<IGameOrSimEntity, bool> filter = null)
    {
      IEnumerable<IGameOrSimEntity> drawPile = context._GetCardsWithCardArea(drawPileArea);
      if (filter != null)
      {
        drawPile = drawPile.Where(e => filter(e));
      }
      return drawPile.OrderBy(c => c.cardInPileIndex.index);
    }

    /// <summary>
    /// Without a weapon, the answer is the target's smoothed 4-neighbor path, or null when the
    /// target has no reachable path. With a weapon, the weapon's behavior decides the path.
    /// </summary>
    public static BoardLocation[] CanBeAttackedVia(IGameOrSimEntity target, IGameOrSimEntity currentWeapon, IGameOrSimContext gameOrSimContext)
    {
      if (currentWeapon == null) {
        if (!target.hasReachableVia) return null;
        return target.reachableVia.smoothed4NeighborPath;
      }

      return (CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(currentWeapon.card.data) as IWeaponCardBehavior).CanAttackVia(currentWeapon, target, gameOrSimContext);
    }

    public static void RecalculateAttackAndDefenseValues(IGameOrSimContext context)
    {
      // Gear weapons are sorted by descending pile index, so the bottom of the pile is processed
      // first and the top weapon last. ToList fixes this list because its Count also feeds the
      // stack-size buff.
      var weaponsOnGear = context._GetAllCards().Where(e => CardUtils.GetCardType(e) == CardType.Weapon && e.hasCardInPileIndex && e.hasCardArea && e.cardArea.Area == CardArea.HeroGearWeapon)
        .OrderByDescending(c => c.cardInPileIndex.index).ToList();
      // Board weapons are ordered by descending board sort index. This query stays lazy and is
      // re-run by each Any check on the next line.
      var weaponsOnBoard = context._GetAllCards().Where(e => CardUtils.GetCardType(e) == CardType.Weapon && e.hasCardArea && e.cardArea.Area == CardArea.Board)
        .OrderByDescending(e => BoardUtils.GetSortIndex(e.boardLocation.location));
      // Every remaining weapon card, in any other area or none, so the loop below visits all
      // weapons exactly once.
      var weaponsNotInOrderedPiles = context._GetAllCards().Where(e => CardUtils.GetCardType(e) == CardType.Weapon && !weaponsOnGear.Any(w => w.iD.value == e.iD.value) && !weaponsOnBoard.Any(w => w.iD.value == e.iD.value));
      var allOrderedWeapons = weaponsOnGear.Concat(weaponsOnBoard).Concat(weaponsNotInOrderedPiles);
      
      // A single bonus shared by every weapon. It is only summed when a global buffs entity
      // exists, otherwise it stays 0.
      var weaponAttackBuff = 0;
      if (context.GlobalBuffsEntity != null) {
        weaponAttackBuff += context.FilterBuffs<ModifyWeaponAttackBuff>().Sum(b => b.Modifier);
        
        foreach (var weaponStackAtBuff in context.FilterBuffs<ModifyWeaponAttackIfStackIsLargeEnoughBuff>())
        {
          // Counts only weapon cards in the gear pile; spells there don't count. Example: a
          // threshold of 3 with three gear weapons adds the modifier, while two weapons add
          // nothing.
          if (weaponsOnGear.Count >= weaponStackAtBuff.StackThreshold)
          {
            weaponAttackBuff += weaponStackAtBuff.Modifier;
          }
        }
        
        foreach (var weaponOnBorderBuff in context.FilterBuffs<ModifyWeaponAttackIfAtBorderBuff>())
        {
          // Each such buff adds its modifier once while the hero stands on a board border.
          if (context.HeroEntity != null && context.HeroEntity.hasBoardLocation && BoardUtils.IsOnBorder(context.HeroEntity.boardLocation.location))
          {
            weaponAttackBuff += weaponOnBorderBuff.Modifier;
          }
        }

        foreach (var weaponOn8Neighbor in context.FilterBuffs<ModifyWeaponAttackIf8NeighborBuff>())
        {
          var source = context._GetEntityWithID(weaponOn8Neighbor.Source);
          var target = context._GetEntityWithID(weaponOn8Neighbor.Target);
          // Both the buff's source and target must still exist and be on the board as 8-neighbors,
          // where diagonals count.
          if (source != null && source.hasBoardLocation && target != null && target.hasBoardLocation && BoardUtils.Are8Neighbors(source.boardLocation.location, target.boardLocation.location))
          {
            weaponAttackBuff += weaponOn8Neighbor.Modifier;
          }
        }
        
        foreach(var weaponBasedOnStealth in context.FilterBuffs<ModifyWeaponAttackByStealthBuff>())
        {
          if(context.HeroEntity != null && context.HeroEntity.hasStealth && context.HeroEntity.stealth.value > 0)
          {
            // Scales with the hero's current stealth. Example: stealth 2 with multiplier 3 adds 6,
            // and each buff instance adds its own share.
            weaponAttackBuff += context.HeroEntity.stealth.value * weaponBasedOnStealth.Multiplier;
          }
        }

      }
      
      foreach (var weapon in allOrderedWeapons)
      {
        var behavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(weapon.card.data) as IWeaponCardBehavior;
        // Resolved before the cleanup below. The attack modifier is only read afterwards, so a
        // weapon that just lost its modifier is computed without it.
        var attackStats = behavior.TryGetResolvedAttackValueAndType(weapon, context);

        // A weapon outside the gear pile, board and focus area loses its attack modifier and
        // sticky offset. A GameEntity still moving keeps them until its move is over.
        if (!weapon.hasCardArea || weapon.cardArea.Area != CardArea.HeroGearWeapon && weapon.cardArea.Area != CardArea.Board && weapon.cardArea.Area != CardArea.Focus)
        {
          if (weapon.hasAttackValueModifier && weapon is not GameEntity {hasCardMove: true})
          {
            weapon.RemoveAttackValueModifier();
          }
        
          if (weapon.hasStickyOffset && weapon is not GameEntity {hasCardMove: true})
          {
            weapon.RemoveStickyOffset();
          }
        }

        if (attackStats.HasValue)
        {
          var (baseAttackValue, attackType) = attackStats.Value;
          var baseStaticModifier = 0;
          if (weapon.hasAttackValueModifier)
          {
            baseStaticModifier += weapon.attackValueModifier.modifier;
          }
        
          // Example: base 3, own modifier -1 and global bonus +2 give 4, which is passed to the
          // behavior.
          var summedBaseAttackValue = baseAttackValue + baseStaticModifier + weaponAttackBuff;

          // The behavior has the last say, and its result is floored at 0. If it returns -2, the
          // final attack is 0.
          var postModifier = Math.Max(0, 
            behavior.AfterAttackModifiersModifier(weapon, context, summedBaseAttackValue)
          );

          var quickAttack = behavior.IsQuickAttack;
          var slowAttack = behavior.IsSlowAttack;


          // Compared field by field, so the component is replaced only when one of them changed.
          if (!weapon.hasFinalAttackValue || weapon.finalAttackValue.value != postModifier ||
              weapon.finalAttackValue.attackType != attackType ||
              weapon.finalAttackValue.quickAttack != quickAttack || weapon.finalAttackValue.slowAttack != slowAttack)
          {
            weapon.ReplaceFinalAttackValue(postModifier, attackType, quickAttack, slowAttack);
          }
        }
        else if (weapon.hasFinalAttackValue)
        {
          // A weapon whose behavior resolves no attack loses any final value left from an earlier
          // pass.
          weapon.RemoveFinalAttackValue();
        }
      }
      
      // Spells only get sticky-offset cleanup. Each spell is handled on its own, so the grouping
      // order does not change the outcome.
      var spellsOnGear = context._GetAllCards().Where(e => CardUtils.GetCardType(e) == CardType.Spell && e.hasCardInPileIndex && e.hasCardArea && e.cardArea.Area == CardArea.HeroGearWeapon)
        .OrderByDescending(c => c.cardInPileIndex.index).ToList();
      var spellsOnBoard = context._GetAllCards().Where(e => CardUtils.GetCardType(e) == CardType.Spell && e.hasCardArea && e.cardArea.Area == CardArea.Board)
        .OrderByDescending(e => BoardUtils.GetSortIndex(e.boardLocation.location));
      var spellsNotInOrderedPiles = context._GetAllCards().Where(e => CardUtils.GetCardType(e) == CardType.Spell && !spellsOnGear.Any(w => w.iD.value == e.iD.value) && !spellsOnBoard.Any(w => w.iD.value == e.iD.value));

      foreach (var spell in spellsOnGear.Concat(spellsOnBoard).Concat(spellsNotInOrderedPiles))
      {
        // A spell keeps its sticky offset only in the weapon gear pile, on the board or in the
        // focus area.
        if (!spell.hasCardArea || spell.cardArea.Area != CardArea.HeroGearWeapon && spell.cardArea.Area != CardArea.Board && spell.cardArea.Area != CardArea.Focus)
        {
          if (spell.hasStickyOffset && spell is not GameEntity {hasCardMove: true})
          {
            spell.RemoveStickyOffset();
          }
        }
      }

      foreach (var armor in context._GetAllCards().Where(e => CardUtils.GetCardType(e) == CardType.Armor)) {
        // Every armor card in any area is recomputed, not only the armor in the gear pile.
        var behavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(armor.card.data) as BasicArmorCardBehavior;
        var armorStats = behavior.TryGetResolvedDefenseValue(armor, context);
        
        // This mirrors the weapon rule: armor off the pile, board and focus area drops its
        // defense modifier unless it is a GameEntity still moving.
        if (!armor.hasCardArea || armor.cardArea.Area != CardArea.HeroGearArmor && armor.cardArea.Area != CardArea.Board && armor.cardArea.Area != CardArea.Focus)
        {
          if (armor.hasDefenseValueModifier && armor is not GameEntity {hasCardMove: true})
          {
            armor.RemoveDefenseValueModifier();
          }
        }
        
        if (armorStats.HasValue)
        {
          // The final defense is the resolved value plus the card's own modifier plus the summed
          // global armor buffs. Example: 2 + 1 + 1 gives 4.
          var curDef = 0;
          if (armor.hasDefenseValueModifier)
          {
            curDef += armor.defenseValueModifier.modifier;
          }
          
          if (context.GlobalBuffsEntity != null) {
            curDef += context.FilterBuffs<ModifyArmorDefenseBuff>().Sum(b => b.Modifier);
          }

          var newDef = armorStats.Value + curDef;

          if (!armor.hasFinalDefenseValue || armor.finalDefenseValue.value != newDef)
          {
            armor.ReplaceFinalDefenseValue(newDef);
          }

        }
        else if (armor.hasFinalDefenseValue)
        {
          armor.RemoveFinalDefenseValue();
        }
      }

      // The hero's weapon is the topmost gear card only if that card is a weapon, otherwise null.
      var topWeapon = GetTopHeroWeapon(context, mustBeTopmost: true);
      if (context.HeroEntity.hasAttackingWithWeapon)
      {
        // A weapon the hero is currently attacking with takes over, but only while it is still in
        // the weapon gear pile.
        var attackingWithWeapon = context._GetEntityWithID(context.HeroEntity.attackingWithWeapon.withWeapon);
        if (attackingWithWeapon != null && attackingWithWeapon.hasCardArea && attackingWithWeapon.cardArea.Area == CardArea.HeroGearWeapon)
        {
          topWeapon = attackingWithWeapon;
        }
      }
      // These defaults apply when there is no weapon: attack 0, close range, neither quick nor
      // slow.
      var attackValue = 0;
      var heroAttackType = AttackType.CloseRange;
      var quickAttackValue = false;
      var slowAttackValue = false;
      if (topWeapon != null)
      {
        // Reads the final value written by the weapon loop above, so that loop must run before
        // this block.
        attackValue = topWeapon.finalAttackValue.value;
        heroAttackType = topWeapon.finalAttackValue.attackType;
        if (CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(topWeapon.card.data) is IWeaponCardBehavior cardBehavior)
        {
          quickAttackValue = cardBehavior.IsQuickAttack;
          slowAttackValue = cardBehavior.IsSlowAttack;
        }
      }
      if (!context.HeroEntity.hasAttackValue || context.HeroEntity.attackValue.value != attackValue ||
          context.HeroEntity.attackValue.attackType != heroAttackType || context.HeroEntity.attackValue.slowAttack != slowAttackValue || context.HeroEntity.attackValue.quickAttack != quickAttackValue)
      {
        context.HeroEntity.ReplaceAttackValue(attackValue, heroAttackType, quickAttackValue, slowAttackValue);
      }

      // Sums the final defense of every card in the armor gear pile, giving 0 when the pile is
      // empty. It relies on the armor loop above having set those values.
      var defValue = context._GetCardsWithCardArea(CardArea.HeroGearArmor).Sum(c => c.finalDefenseValue.value);
      if (!context.HeroEntity.hasDefenseValue || context.HeroEntity.defenseValue.value != defValue)
      {
        context.HeroEntity.ReplaceDefenseValue(defValue);
      }

      // A spell target exists only when the top gear card is a spell whose behavior is a
      // BasicSpellCardBehavior.
      var topSpell = GetTopHeroSpell(context);
      var spellBehavior = topSpell != null
        ? CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(topSpell.card.data) as BasicSpellCardBehavior
        : null;
      if (spellBehavior != null)
      {
        // This is replaced on every call, without the change check used for the hero's attack and
        // defense.
        context.HeroEntity.ReplaceFinalSpellTarget(spellBehavior.SpellTarget, spellBehavior.IsQuickCast, spellBehavior.IsSlowCast);
      }
      else if (context.HeroEntity.hasFinalSpellTarget)
      {
        context.HeroEntity.RemoveFinalSpellTarget();
      }

      // Only board and focus scrolls keep their sticky offset. Scrolls anywhere else,
      // including ones with no area, lose it unless they are a GameEntity still moving.
      foreach (var scroll in context._GetAllCards().Where(e => CardUtils.GetCardType(e) == CardType.Scroll).Where(scroll => !scroll.hasCardArea || scroll.cardArea.Area != CardArea.Board && scroll.cardArea.Area != CardArea.Focus)) {
        if (scroll.hasStickyOffset && scroll is not GameEntity {hasCardMove: true})
        {
          scroll.RemoveStickyOffset();
        }
      }
    }

    /// <summary>
    /// Only enemies on the board or in the enemy draw pile are updated. Global enemy armor and
    /// attack buffs are summed once and applied to each of them.
    /// </summary>
    public static void RecalculateEnemyDefenseAndAttack(IGameOrSimContext context)
    {
      var enemyArmorBuff = 0;
      if (context.GlobalBuffsEntity != null) {
        enemyArmorBuff = context.FilterBuffs<ModifyEnemyArmorBuff>().Sum(b => b.Modifier);
        
      }

      var enemyAttackBuff = 0;
      if (context.GlobalBuffsEntity != null) {
        enemyAttackBuff = context.FilterBuffs<ModifyEnemyAttackBuff>().Sum(b => b.Modifier);
      }
      
      foreach (var enemyCard in context._GetAllCards().Where(e => e.isEnemy && (e.cardArea.Area == CardArea.Board || e.cardArea.Area == CardArea.EnemyDrawPile)))
      {
        // defense stuff
        var baseClampedValue = 0;
        var statMod = enemyArmorBuff;
        if (enemyCard.hasDefenseValueModifier)
        {
          statMod += enemyCard.defenseValueModifier.modifier;
        }

        // Defense is floored at 0. Example: base 2 with a -3 buff and no modifier gives 0.
        baseClampedValue += Math.Max(0, enemyCard.defenseValue.value + statMod);
        if (!enemyCard.hasFinalDefenseValue || enemyCard.finalDefenseValue.value != baseClampedValue)
        {
          enemyCard.ReplaceFinalDefenseValue(baseClampedValue);
        }
        
        // attack stuff
        var attackValue = 0;
        // An enemy with no attack value, or an attack of 0, keeps a final attack of 0 whatever the
        // buffs. Otherwise the value is base + global buff + own modifier, for example 3 + 1 - 2 =
        // 2.
        if (enemyCard.hasAttackValue && enemyCard.attackValue.value > 0) {
          var attackValueModifier = 0;
          if (enemyCard.hasAttackValueModifier)
          {
            attackValueModifier += enemyCard.attackValueModifier.modifier;
          }

          attackValue = enemyCard.attackValue.value + enemyAttackBuff + attackValueModifier;
        }
        // The attack type always comes from the base attack value. Enemies are always stored as
        // neither quick nor slow.
        var attackType = enemyCard.attackValue.attackType;
        if (!enemyCard.hasFinalAttackValue || enemyCard.finalAttackValue.value != attackValue || enemyCard.finalAttackValue.attackType != attackType)
        {
          enemyCard.ReplaceFinalAttackValue(attackValue, attackType, false, false);
        }
      }
    }
    
    /// <summary>
    /// The living boss is immune while any non-boss enemy is on the board, and loses immunity once
    /// none are left.
    /// </summary>
    public static void RecalculateBossImmunity(IGameOrSimContext context, IGameState gameState)
    {
      var boss = CardStuff.Service.GameStateService.HasAliveBoss(context);
      if (boss != null)
      {
        var hasBossImmunity = false;
        if (context._GetEnemyCardsOnBoard(false).Any(e => !e.isBoss))
        {
          hasBossImmunity = true;
        }

        if (boss is GameEntity gameBoss)
        {
          var curHasBossImmunity = gameBoss.hasBossImmunity;

          // The animation and sound play only when a GameEntity boss loses immunity while it is on
          // the board and flipped. Other entity kinds just get the flag.
          if (!hasBossImmunity && curHasBossImmunity && gameBoss.hasBoardLocation && gameBoss.isCardFlipped)
          {
            gameBoss.AppendAnimationTrigger(new AnimationTrigger("loseBossImmunity"));
            context.AppendSoundTrigger(new SoundTrigger("debuff"));
          }
        }
          
        boss.hasBossImmunity = hasBossImmunity;
      }
    }

    /// <summary>
    /// Each enumeration first yields a destroy action for every soaringShield card in the weapon
    /// gear pile. It then yields one create action when a SoaringShieldsBuff exists and the top
    /// armor is a shield. The query reads the current state, because the destroy actions only run
    /// later.
    /// </summary>
    public static IEnumerable<IActionData> RecalculateSoaringShields(IGameOrSimContext context)
    {
      var extraSoaringShields = context._GetCardsWithCardArea(CardArea.HeroGearWeapon)
        .Where(e => e.card.data.BaseID == "soaringShield");
      foreach (var e in extraSoaringShields) yield return new DestroyCardAction(e.iD.value, DestroyCardReason.Other, true, false, true);

      if (context.FilterBuffs<SoaringShieldsBuff>().Any())
      {
        var topArmor = GetTopHeroArmor(context);
        if (topArmor != null && CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(topArmor.card.data) is BasicShieldCardBehavior)
        {
          // Each buff contributes its modifier plus 2, and 2 is taken off the total. One buff with
          // modifier 0 gives 0; buffs with modifiers 0 and 1 give 2+3-2 = 3. The result is capped
          // at GlobalMaxUpgrade.
          var numCopies = context.FilterBuffs<SoaringShieldsBuff>().Select(b => b.Modifier + 2).Sum() - 2;
          numCopies = Math.Min(numCopies, CardStuff.Card.CardRepository.GlobalMaxUpgrade);
          
          // When the card is created, the callback stores the top armor's ID as its soaring shield
          // reference and asks for no further action.
          yield return new CreateCardOnHeroAction(new CardDataID("soaringShield", numCopies, null), true, e =>
          {
            e.AddSoaringShieldReference(topArmor.iD.value);
            return NoopAction.Instance;
          }, true);
        }
      }
    }

    /// <summary>
    /// Returns an empty string for an entity without a card, or for a card whose behavior is not
    /// basic armor.
    /// </summary>
    public static string GetTextualDefenseValue(IGameOrSimEntity armor)
    {
      if (!armor.hasCard) {
        return "";
      }

      if (CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(armor.card.data) is BasicArmorCardBehavior cardBehavior) {
        return cardBehavior.GetTextualDefenseValue(armor);
      }

      return "";
    }

    /// <summary>
    /// WrapperAction delays the path check until the action runs, so the path is read then, not
    /// when the action is built. The result is one walk move per step of the on-target path, using
    /// the hero taken from the gameContext argument.
    /// </summary>
    public static IActionData MoveHeroOntoActions(IGameOrSimContext gameContext, IGameOrSimEntity reachableEntity)
    {
      return new WrapperAction((context, payload) =>
      {
        if (!reachableEntity.hasReachableVia)
          return ActionResultFinished.Simple;
        return new ActionResultFinished(
          new SequenceAction(reachableEntity.reachableVia.smoothedOnTargetPath.Select(p => new MoveCardOnBoardAction(gameContext.HeroEntity.iD.value, p, MoveReason.Walk)))
        );
      });
    }

    /// <summary>
    /// Same deferred pattern, walking the hero along the target's line-of-sight path, or doing
    /// nothing when there is none.
    /// </summary>
    public static IActionData MoveHeroIntoLineOfSightActions(IGameOrSimEntity hero, IGameOrSimEntity reachableEntity)
    {
      return new WrapperAction((context, payload) =>
      {
        if (!reachableEntity.hasLineOfSightVia)
          return ActionResultFinished.Simple;
        return new ActionResultFinished(
          new SequenceAction(reachableEntity.lineOfSightVia.smoothedPath.Select(p =>
            new MoveCardOnBoardAction(hero.iD.value, p, MoveReason.Walk)))
        );
      });
    }
    
    /// <summary>
    /// Same deferred pattern along the smoothed 4-neighbor path, which ends next to the target.
    /// </summary>
    public static IActionData MoveHeroNextToActions(IGameOrSimEntity hero, IGameOrSimEntity reachableEntity)
    {
      return new WrapperAction((context, payload) =>
      {
        if (!reachableEntity.hasReachableVia)
          return ActionResultFinished.Simple;
        return new ActionResultFinished(
          new SequenceAction(reachableEntity.reachableVia.smoothed4NeighborPath.Select(p =>
            new MoveCardOnBoardAction(hero.iD.value, p, MoveReason.Walk)))
        );
      });
    }
    
    /// <summary>
    /// Same deferred pattern along the approachable 8-neighbor path, so the hero may end diagonally
    /// next to the target.
    /// </summary>
    public static IActionData MoveHeroNextTo8NeighborActions(IGameOrSimEntity hero, IGameOrSimEntity reachableEntity)
    {
      return new WrapperAction((context, payload) =>
      {
        if (!reachableEntity.hasApproachable8Neighbor)
          return ActionResultFinished.Simple;
        return new ActionResultFinished(
          new SequenceAction(reachableEntity.approachable8Neighbor.smoothedPath.Select(p =>
            new MoveCardOnBoardAction(hero.iD.value, p, MoveReason.Walk)))
        );
      });
    }

    /// <summary>
    /// Tries equal 1 plus all AdditionalExertsBuff modifiers. Each try yields an action and a
    /// success flag. Defense is re-read at every step of enumeration, so a change the caller
    /// applies between items affects later tries. Example: defense 3, exert 2, one try gives a
    /// success.
    /// </summary>
    public static IEnumerable<(IActionData,bool)> TryExert(int exert, IGameOrSimContext context) {
      var base_tries = 1;
      var tries = base_tries + context.FilterBuffs<AdditionalExertsBuff>().Select(b => b.Modifier).Sum();

      for (var i = 0; i < tries; i++) {
        if (context.HeroEntity.defenseValue.value >= exert) {
          // Run stats are updated as the caller enumerates, not when the yielded action runs, so
          // enumerating twice counts twice.
          context.UpdateDungeonRunStats(old => old.Update("exertSuccess", 1));
          yield return (new SequenceAction(
            new TriggerAnimationAction(context.HeroEntity.iD.value, new AnimationTrigger("exert")),
            new HeroBlocksWithArmorAction(exert, true),
            new SuccessfulExertPlaceholderAction(exert),
            new DelayAction(10)
          ), true);
        } else {
          context.UpdateDungeonRunStats(old => old.Update("exertFailed", 1));
          yield return (new SequenceAction(
            new TriggerSoundAction("fizzled"),
            new TriggerAnimationAction(context.HeroEntity.iD.value, new AnimationTrigger("exertFailed")),
            new FailedExertPlaceholderAction(exert),
            new DelayAction(20)
          ), false);
        }
      }
    }
    
    /// <summary>
    /// Lightning spreads from the source's cell through connected conducting cards. An unplaced
    /// source yields nothing.
    /// </summary>
    public static IEnumerable<IActionData> TriggerLightning(IGameOrSimEntity source, int damage, IGameOrSimContext context, HurtSource hurtSource, params IGameOrSimEntity[] immune)
    {
      if (!source.hasBoardLocation) yield break;
      var traversed = new HashSet<BoardLocation>();
      var found = new List<BoardLocation>();
      var lootConducts = context.FilterBuffs<TriboElectricityBuff>().Any();

      // A card conducts only when it is flipped and either has health, is loot while
      // TriboElectricity is active, or is a lightning rod.
      bool Conducts(IGameOrSimEntity e)
      {
        if (!e.isCardFlipped) return false;
        if (e.hasHealth) return true;
        if (lootConducts && CardUtils.GetCardType(e) == CardType.Loot) return true;
        return e.hasCard && e.card.data.BaseID == "lightningRod";
      }

      // A depth-first flood fill over 4-neighbors, visited in board sort order. The starting cell
      // only needs some card on it, while every later cell needs a conducting card. The traversed
      // set stops revisits.
      void Traverse(BoardLocation l, bool checkConductivity) {
        if (traversed.Contains(l)) return;
        traversed.Add(l);
        if (context._GetCardsWithBoardLocation(l).ToList().Any(e => !checkConductivity || Conducts(e)))
        {
          found.Add(l);
          foreach (var n in BoardUtils.Get4Neighbors(l).OrderBy(x => BoardUtils.GetSortIndex(x))) {
            Traverse(n, true);
          }
        }
      }

      IEnumerable<IActionData> Strike(BoardLocation sourceLocation, int innerDamage)
      {
        // Reset on every strike, so each repeat walks the board again as it is at that point.
        traversed = new HashSet<BoardLocation>();
        found = new List<BoardLocation>();
        Traverse(sourceLocation, false);

        var bDamageBuff = context.FilterBuffs<HeroLightningDamageBuff>();
        foreach (var b in bDamageBuff) {
          yield return new ActivateCardAction(b.Source, true);
        }

        // Bonuses are added to this strike's own copy of the damage, so they never pile up across
        // repeats. Example: damage 2, one +1 buff and two flipped rods gives 5 per strike.
        innerDamage += bDamageBuff.Select(bb => bb.Modifier).Sum();

        innerDamage += context._GetCardsWithCardArea(CardArea.Board).Where(c => c.card.data.BaseID == "lightningRod" && c.isCardFlipped).Count();

        yield return new TriggerAnimationAction(context._GetBoardLocationEntity(sourceLocation).iD.value, new AnimationTrigger("lightningSource"));
        yield return new TriggerAnimationAction(source.iD.value, new AnimationTrigger("triggerLightning"));
        yield return new TriggerSoundAction("triggerLightning");

        yield return new DelayAction(10);

        // One affect action per found cell, hurting every entity there that is not in the immune
        // list.
        yield return new SequenceAction(found.Select(l => new AffectCardAndLocationAction(l, false, e => !immune.Contains(e),
          e => new HurtTargetAction(e.iD.value, innerDamage, hurtSource, HurtType.Lightning, false),
          e => new SequenceAction(
            new TriggerSoundAction("lightning"),
            new TriggerAnimationAction(e.iD.value, new AnimationTrigger("lightning")),
            new DelayAction(10)), true)));

        foreach (var buff in bDamageBuff) {
          yield return new DeactivateCardAction(buff.Source);
        }
      }

      var sourceLocation = source.boardLocation.location;
      var superconductorBuff = context.FilterBuffs<SuperconductorBuff>();

      // Each superconductor buff lowers the damage by 1, floored at 0, before even the first
      // strike.
      foreach (var buff in superconductorBuff) {
        damage = Math.Max(damage - 1, 0);
        yield return new ActivateCardAction(buff.Source, true);
      }

      foreach (var action in Strike(sourceLocation, damage)) {
        yield return action;
      }

      // Repeats double for each buff: the first adds 1 extra strike, the second 2, the third 4.
      // Example: two buffs and damage 3 give four strikes at base damage 1.
      var repeats = 1;
      foreach (var buff in superconductorBuff) {
        for (var i = 0; i < repeats; i++) {
          yield return new DelayAction(20);
          foreach (var action in Strike(sourceLocation, damage)) {
            yield return action;
          }
        }

        repeats *= 2;
        yield return new DeactivateCardAction(buff.Source);
      }
    }

    /// <summary>
    /// Returns every enemy tied for the highest health, ordered by board sort index, or an empty
    /// sequence when no enemy is on the board.
    /// </summary>
    public static IEnumerable<IGameOrSimEntity> GetHighestHPMonsters(IGameOrSimContext context) {
      var highestHealth = 0;
      var enemies = context._GetEnemyCardsOnBoard(true);
      var potential = enemies.Select(c => c.health.value);
      
      if(!potential.Any()) {
        return Enumerable.Empty<IGameOrSimEntity>();
      } else {
        highestHealth = potential.Max();
      }
      
      return context._GetEnemyCardsOnBoard(true).Where(c => c.health.value == highestHealth).OrderBy(c => BoardUtils.GetSortIndex(c.boardLocation.location));
    }

    public static bool CanHeroBeTargetedByMonster(IGameOrSimEntity hero)
    {
      // The hero is targetable only when flipped and either without stealth or with stealth of 0
      // or less. Stealth 1 hides it.
      return hero.isCardFlipped && (!hero.hasStealth || !(hero.stealth.value > 0));
    }
    
    /// <summary>
    /// Acts only on a card with a telegraphed move. The target cell is the current location plus
    /// the telegraphed direction.
    /// </summary>
    public static IEnumerable<IActionData> MoveAccordingToTelegraphed(IGameOrSimEntity card, IGameOrSimContext context) {
      if (card.hasTelegraphedMove) {
        var direction = card.telegraphedMove.direction;
        var telegraphMove = card.boardLocation.location + direction;
        var etd = context._GetCardsWithBoardLocation(telegraphMove);
        // The telegraph is removed before any branch, so it is used up whether the card walks, is
        // pushed off the board or bumps into another card.
        card.RemoveTelegraphedMove();
        if (!BoardUtils.IsValid(telegraphMove)) {
          yield return new OnPushOffBoardAction(card.iD.value, direction);
        } else if (!etd.Any()) {
          card.isMovedThisTurn = true;
          yield return new MoveCardOnBoardAction(card.iD.value, telegraphMove, MoveReason.Walk);
        } else if (context.FilterBuffs<TripwiresBuff>().Any()) {
          var modifier = context.FilterBuffs<TripwiresBuff>().Select(b => b.Modifier).Sum();
          yield return new PushAction(card.iD.value, modifier, direction);
        } else {
          yield return new SmallBopAction(card.iD.value, direction);
        }
      }
    }
  }
}
