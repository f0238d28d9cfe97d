/*
 * Applies one hit of damage to an entity. It checks a chain of immunities, adjusts the amount
 * through active buffs and subtracts the target's defence. It then yields the actions that animate
 * the hit, update run statistics and lower health. Blocked damage goes to
 * HeroBlocksWithArmorAction for the hero, or to a negative defence modifier for other entities. A
 * protector buff can redirect the damage that gets through by yielding a fresh HurtTargetAction
 * for the protector, which repeats the whole pipeline for that entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using Core.Card;
using Core.Service;
using Godot;

namespace Core.Action
{
    public class HurtTargetAction: SimpleAction
    {
        public readonly EntityID targetID;
        public readonly int amount;
        /// <summary>
        /// Where the damage came from; it drives source immunities, the buffs that key on weapons,
        /// monsters, spells or scrolls, and the run stat names.
        /// </summary>
        readonly HurtSource source;
        public readonly HurtType hurtType;
        /// <summary>
        /// The caller's request to skip defence; buffs can also force it inside Act without
        /// changing this field, and a protector redirect passes this original value on.
        /// </summary>
        readonly bool ignoreArmor;

        public HurtTargetAction(EntityID targetID, int amount, HurtSource source, HurtType hurtType, bool ignoreArmor = false)
        {
            this.targetID = targetID;
            this.amount = amount;
            this.source = source;
            this.hurtType = hurtType;
            this.ignoreArmor = ignoreArmor;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // A missing target or one without health ends the action with nothing yielded, so
            // hurting something already removed does nothing.
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            if (target == null || !target.hasHealth)
            {
                yield break;
            }

            // Each immunity check below shows the immune animation and ends the action before any
            // damage is computed; the first check that matches wins.
            if (context.GameOrSimContext.FilterBuffs<HeroImmunePropDamageBuff>().Any() && source == HurtSource.Prop && target.isHero)
            {
                yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune"));
                yield break;
            }

            if (context.GameOrSimContext.FilterBuffs<HeroImmuneLightningBuff>().Any() && hurtType == HurtType.Lightning && target.isHero)
            {
                yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune"));
                yield break;

            }

            // Under EyeOfTheStormBuff a lightningOrb takes no damage of any kind and instead gains
            // one point of channeling.
            if (context.GameOrSimContext.FilterBuffs<EyeOfTheStormBuff>().Any() && target.card.data.BaseID == "lightningOrb")
            {
                yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune"));
                yield return new ModifyChannelingAction(target.iD.value, 1);
                yield break;

            }

            if (target.isBoss && target.hasBossImmunity)
            {
                yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune"));
                yield break;
            }

            // Source immunities match on source and element immunities match on hurtType, so a
            // fire spell is stopped by either spell immunity or fire immunity.
            if ((source == HurtSource.Weapon && target.hasImmunityToWeaponAttacks) ||
                (source == HurtSource.Trinket && target.hasImmunityToTrinkets) ||
                (source == HurtSource.Aura && target.hasImmunityToAuras) ||
                (hurtType == HurtType.Fire && target.hasImmunityToFire) ||
                (hurtType == HurtType.Holy && target.hasImmunityToHoly) ||
                (hurtType == HurtType.Lightning && target.hasImmunityToLightning) ||
                (source == HurtSource.Poison && target.hasImmunityToPoison) ||
                (source == HurtSource.Scroll && target.hasImmunityToScrolls) ||
                (source == HurtSource.Spell && target.hasImmunityToSpells))
            {
                yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune"));
                yield break;
            }

            // Working copies, so buffs can adjust this hit without touching the readonly fields
            // the action was built with.
            var internalIgnoreArmor = ignoreArmor;
            var baseAmount = amount;
            // Any PunctureBuff makes weapon hits skip defence entirely.
            if (source == HurtSource.Weapon && context.GameOrSimContext.FilterBuffs<PunctureBuff>().Any())
            {
                internalIgnoreArmor = true;
            }

            if (source == HurtSource.Monster && target.isHero && context.GameOrSimContext.FilterBuffs<MindOverMatterBuff>().Any())
            {
                // Halves monster damage to the hero, rounding down, and skips armour: 7 becomes 3,
                // 1 becomes 0.
                baseAmount = Mathf.FloorToInt(baseAmount / 2f);
                internalIgnoreArmor = true;
            }
            
            // Fire from spells or scrolls doubles once per KindlingFlameBuff, but only while a
            // flipped lingeringFlame card sits in Limbo; with two such buffs, 3 becomes 12.
            if (source == HurtSource.Spell || source == HurtSource.Scroll)
            {
                if (hurtType == HurtType.Fire && context.GameOrSimContext.FilterBuffs<KindlingFlameBuff>().Any() &&
                    context.GameOrSimContext._GetCardsWithCardArea(CardArea.Limbo).Any(c =>
                        c.isCardFlipped && c.card.data.BaseID == "lingeringFlame"))
                {
                    for (int i = 0; i < context.GameOrSimContext.FilterBuffs<KindlingFlameBuff>().Count(); i++)
                    {
                        baseAmount *= 2;
                    }
                }
            }
            
            // Every HolyDamageBuff adds its Modifier; buffs of +1 and +2 turn 4 holy damage into
            // 7.
            if (hurtType == HurtType.Holy && context.GameOrSimContext.FilterBuffs<HolyDamageBuff>().Any())
            {
                foreach (var b in context.GameOrSimContext.FilterBuffs<HolyDamageBuff>())
                {
                    baseAmount += b.Modifier;
                }
            }

            // The final defence value wins over the base one when both exist; an entity with
            // neither has zero defence.
            int defenseValue = 0;
            if (target.hasFinalDefenseValue)
            {
                defenseValue = target.finalDefenseValue.value;
            }
            else if (target.hasDefenseValue)
            {
                defenseValue = target.defenseValue.value;
            }

            var finalDamage = baseAmount;
            var blockedDamage = 0;
        
            // Defence caps what is blocked: with defence 3, a hit of 5 blocks 3 and lets 2
            // through, while a hit of 2 blocks 2 and lets 0 through.
            if (defenseValue > 0 && !internalIgnoreArmor)
            {
                if (defenseValue >= baseAmount)
                {
                    finalDamage = 0;
                    blockedDamage = baseAmount;
                }
            
                else
                {
                    finalDamage = baseAmount - defenseValue;
                    blockedDamage = defenseValue;
                }
            }
            
            // Only the blocked part is spent from armour; the hero spreads it over its armour
            // cards, while other entities lose that much defence through a negative modifier.
            if (blockedDamage > 0 && !internalIgnoreArmor && target.hasID)
            {
                if (target.isHero)
                {
                    yield return new HeroBlocksWithArmorAction(blockedDamage, false);
                }
                else
                {
                    yield return new ModifyDefenseValueModifierAction(target.iD.value, -blockedDamage);
                    yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("blocked"));
                    yield return new TriggerSoundAction("armorBlock");
                }
            }

            // HeroHPLossModifierBuff modifiers apply after armour and are summed, and the result
            // is clamped at zero, so 3 damage with modifiers of -1 and -4 becomes 0.
            if (finalDamage > 0 && target.isHero && context.GameOrSimContext.FilterBuffs<HeroHPLossModifierBuff>().Any())
            {
                int modifiers = context.GameOrSimContext.FilterBuffs<HeroHPLossModifierBuff>().Select(b => b.Modifier)
                    .Sum();
                finalDamage = Math.Max(0, finalDamage + modifiers);
            }

            if (finalDamage > 0 && target.hasID)
            {
                // The first protector willing to take the hit, by board sort order, receives a
                // fresh hurt with the damage the target's armour let through and the original
                // armour flag, so its own buffs and armour are applied anew; the original target
                // takes nothing more.
                if (context.GameOrSimContext.FilterBuffs<ProtectorBuff>().Any())
                {
                    var protector = context.GameOrSimContext.FilterBuffs<ProtectorBuff>()
                        .Select(b => context.GameOrSimContext._GetEntityWithID(b.Source)).WhereNotNull()
                        .Where(e => ProtectorBuff.WouldTakeDamageInstead(e, target, context.GameOrSimContext))
                        .OrderBy(e => BoardUtils.GetSortIndex(e.boardLocation.location)).FirstOrDefault();

                    if (protector != null)
                    {
                        yield return new HurtTargetAction(protector.iD.value, finalDamage, source, hurtType, ignoreArmor);
                        yield break;
                    }
                }
                
                yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("damageNumber",
                    new Dictionary<string, object>
                    {
                        { "amount", finalDamage }
                    }));
                
                if (hurtType == HurtType.Regular)
                {
                    yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("hurtRegular"));
                }
                
                if (target.isHero)
                {
                    yield return new TriggerSoundAction("heroDamage");

                    // The heroHurt animation on every board location entity exists only in a
                    // GameContext and is queued on the parallel queue instead of being yielded
                    // from this action.
                    if (context.GameOrSimContext is GameContext gameContext)
                    {
                        List<IActionData> list = new List<IActionData>();
                        foreach (var e in gameContext.GetGroup(GameMatcher.AllOf(GameMatcher.BoardLocationEntity)))
                        {
                            list.Add(new TriggerAnimationAction(e.iD.value, new AnimationTrigger("heroHurt")));
                        }
                        ActionService.AddAction(gameContext, new SequenceAction(list), ActionQueueName.Parallel);
                    }
                }
                else if (target.isEnemy)
                {
                    yield return new TriggerSoundAction("enemyDamage");
                }
                else if (target.GetCardType() == Base.Card.CardType.Prop)
                {
                    yield return new TriggerSoundAction("propDamage");
                }

                // Stat keys are built from the enum names, for example hpLostCausedByMonster for
                // the hero, or damageDealtByWeapon and damageDealtWithTypeFire for other targets.
                if (target.isHero)
                {
                    context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update($"hpLostCausedBy{source}", finalDamage));
                }
                else
                {
                    context.GameOrSimContext.UpdateDungeonRunStats(old =>
                        old.Update($"damageDealtBy{source}", finalDamage));
                    context.GameOrSimContext.UpdateDungeonRunStats(old =>
                        old.Update($"damageDealtWithType{hurtType}", finalDamage));
                }
            
                // Health drops last, after the visuals and stats, by the damage that got past
                // armour and modifiers.
                yield return new ModifyHealthAction(target.iD.value, -finalDamage, hurtType: hurtType);
            }
        }
    }
}
