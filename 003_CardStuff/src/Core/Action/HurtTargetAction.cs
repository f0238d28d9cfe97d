/*
 * Applies damage to one entity and emits every follow-up action as a stream. A missing target, or
 * one without health, gets nothing. The first matching immunity case plays only an "immune"
 * animation. Otherwise buffs adjust the amount and whether armor is skipped, and the damage is
 * split into a blocked part and a part that goes through. The blocked part goes to
 * HeroBlocksWithArmorAction for the hero, or lowers the defense modifier of any other target. Hero
 * HP-loss modifiers then apply, and a protector may take the damage instead. Otherwise feedback
 * plays, run stats are recorded, and a health change is emitted last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using Core;
using Core.Card;
using Core.Service;
using Godot;

namespace Core.Action {
    public class HurtTargetAction : SimpleAction {
        public readonly EntityID targetID;
        public readonly int      amount;
        /// <summary>
        /// The source picks which immunities and buffs apply and names the run-stat keys, e.g.
        /// "damageDealtByWeapon".
        /// </summary>
        private readonly HurtSource source;
        public readonly  HurtType    hurtType;
        /// <summary>
        /// This field is copied into a local below, so buffs can turn on armor bypass for one call
        /// without changing the field; the protector is handed the field value, not the local.
        /// </summary>
        private readonly bool ignoreArmor;

        public HurtTargetAction(EntityID targetID, int amount, HurtSource source, HurtType hurtType = HurtType.Regular,
            bool ignoreArmor = false) {
            this.targetID    = targetID;
            this.amount      = amount;
            this.source      = source;
            this.hurtType    = hurtType;
            this.ignoreArmor = ignoreArmor;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            IGameOrSimEntity target = context.GameOrSimContext._GetEntityWithID(targetID);

            if (target != null) {
                if (!target.hasHealth) {
                    yield break;
                }

                // The immunity checks form an else-if chain, so only the first match fires, and
                // any match skips all damage below.
                if (context.GameOrSimContext.FilterBuffs<HeroImmunePropDamageBuff>().Any() &&
                    source == HurtSource.Prop && target.isHero) {
                    yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune",   null));
                } else if (context.GameOrSimContext.FilterBuffs<HeroImmuneLightningBuff>().Any() &&
                           hurtType == HurtType.Lightning && target.isHero) {
                    yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune",   null));
                } else if (context.GameOrSimContext.FilterBuffs<EyeOfTheStormBuff>().Any()
                           && target.card.data.BaseID == "lightningOrb") {
                    yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune",   null));
                    // A lightning orb under EyeOfTheStormBuff takes no damage and gains one
                    // channeling instead.
                    yield return new ModifyChannelingAction(target.iD.value, +1);
                } else if (target.isBoss && target.hasBossImmunity) {
                    yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune",   null));
                } else if ((source == HurtSource.Weapon && target.hasImmunityToWeaponAttacks) ||
                           (source == HurtSource.Trinket && target.hasImmunityToTrinkets) ||
                           (source == HurtSource.Aura && target.hasImmunityToAuras) ||
                           (hurtType == HurtType.Fire && target.hasImmunityToFire) ||
                           (hurtType == HurtType.Holy && target.hasImmunityToHoly) ||
                           (hurtType == HurtType.Lightning && target.hasImmunityToLightning) ||
                           (source == HurtSource.Poison && target.hasImmunityToPoison) ||
                           (source == HurtSource.Scroll && target.hasImmunityToScrolls) ||
                           (source == HurtSource.Spell && target.hasImmunityToSpells)) {
                    yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("immune",   null));
                } else {
                    // This local shadows the field for the rest of the damage path.
                    bool ignoreArmor = this.ignoreArmor;

                    int amount = this.amount;

                    if (source == HurtSource.Weapon
                        && context.GameOrSimContext.FilterBuffs<PunctureBuff>().Any()) {
                        ignoreArmor = true;
                    }

                    if (source == HurtSource.Enemy
                        && target.isHero
                        && context.GameOrSimContext.FilterBuffs<MindOverMatterBuff>().Any()) {
                        // Example: an amount of 7 becomes FloorToInt(3.5) = 3, and this hit also
                        // ignores armor.
                        amount      = Mathf.FloorToInt(amount / 2.0f);
                        ignoreArmor = true;
                    }

                    if (source == HurtSource.Spell || source == HurtSource.Scroll) {
                        if (hurtType == HurtType.Fire &&
                            context.GameOrSimContext.FilterBuffs<KindlingFlameBuff>().Any()) {
                            bool lingeringFlameIsOut =
                                context.GameOrSimContext
                                       ._GetCardsWithCardArea(CardArea.Board)
                                       .Any(c => c.isCardFlipped && c.card.data.BaseID == "lingeringFlame");

                            if (lingeringFlameIsOut) {
                                // The amount doubles once per KindlingFlameBuff present; with two
                                // buffs, 3 becomes 3 × 2 × 2 = 12.
                                for (int i = 0; i < context.GameOrSimContext.FilterBuffs<KindlingFlameBuff>().Count();
                                     i++) {
                                    amount *= 2;
                                }
                            }
                        }
                    }

                    int armorValue = 0;

                    // The final defense value takes precedence over the raw defense value; with
                    // neither present, armor is 0.
                    if (target.hasFinalDefenseValue) {
                        armorValue = target.finalDefenseValue.value;
                    } else if (target.hasDefenseValue) {
                        armorValue = target.defenseValue.value;
                    }

                    int finalDamage   = amount;
                    int blockedDamage = 0;

                    if (armorValue > 0 && !ignoreArmor) {
                        // Example: armor 4 against 6 damage lets 2 through and blocks 4; armor 8
                        // against 6 lets 0 through and blocks 6.
                        if (armorValue >= amount) {
                            finalDamage   = 0;
                            blockedDamage = amount;
                        } else {
                            finalDamage   = amount - armorValue;
                            blockedDamage = armorValue;
                        }
                    }

                    if (blockedDamage > 0 && !ignoreArmor && target.hasID) {
                        if (target.isHero) {
                            // For the hero, the blocked amount is handed on whole, and
                            // HeroBlocksWithArmorAction spreads it over the individual armor
                            // cards.
                            yield return new HeroBlocksWithArmorAction(blockedDamage, false);
                        } else {
                            // For non-hero targets, blocking uses up armor by lowering the defense
                            // modifier by the blocked amount.
                            yield return new ModifyDefenseValueModifierAction(target.iD.value, -blockedDamage);
                            yield return new TriggerAnimationAction(target.iD.value, new AnimationTrigger("blocked",   null));
                            yield return new TriggerSoundAction("armorBlock");
                        }
                    }

                    if (finalDamage > 0 && target.isHero
                                        && context.GameOrSimContext.FilterBuffs<HeroHPLossModifierBuff>().Any()) {
                        int modifier = context.GameOrSimContext.FilterBuffs<HeroHPLossModifierBuff>()
                                              .Select(b => b.Modifier).Sum();

                        // Modifiers from all HeroHPLossModifierBuffs are summed, and the result is
                        // clamped at 0; e.g. 5 with −2 gives 3, and 5 with −9 gives 0.
                        finalDamage = Math.Max(0, finalDamage + modifier);
                    }

                    if (finalDamage > 0 && target.hasID) {
                        if (context.GameOrSimContext.FilterBuffs<ProtectorBuff>().Any()) {
                            // Collects each ProtectorBuff's source entity that still exists and
                            // whose behavior agrees to take this hit, then picks the one with the
                            // lowest board sort index.
                            var protectorTuple = context.GameOrSimContext.FilterBuffs<ProtectorBuff>()
                                                        .Select(b => context.GameOrSimContext._GetEntityWithID(b.Source))
                                                        .WhereNotNull()
                                                        .Select(e => (e, CardRepository
                                                                         .GenerateCardBehaviorFromData(e.card.data)
                                                                         as ProtectorCardBehavior))
                                                        .Where(t => t.Item2.WouldTakeDamageInstead(t.e, target,
                                                            context.GameOrSimContext))
                                                        .OrderBy(t => t.e.boardLocation.location.GetSortIndex())
                                                        .FirstOrDefault();

                            // FirstOrDefault on an empty sequence gives a tuple with both parts
                            // null, so this check is false when no protector qualifies.
                            if (protectorTuple.e != null || protectorTuple.Item2 != null) {
                                foreach (var action in protectorTuple.Item2.TakeDamageInstead(protectorTuple.e, target,
                                    context.GameOrSimContext, finalDamage, source, hurtType, this.ignoreArmor)) {
                                    yield return action;
                                }

                                // Once a protector takes over, the original target gets no damage
                                // number, sound, stats or health change.
                                yield break;
                            }
                        }

                        yield return new TriggerAnimationAction(target.iD.value,
                            new AnimationTrigger("damageNumber", new Dictionary<string, object>() {
                                {"amount", finalDamage}
                            }));

                        if (hurtType == HurtType.Regular) {
                            yield return new TriggerAnimationAction(target.iD.value,
                                new AnimationTrigger("hurtRegular", null));
                        }

                        if (target.isHero) {
                            yield return new TriggerSoundAction("heroDamage");

                            // The heroHurt animation is queued on the HeroHurt queue for every board
                            // location, and only in the live game, not in a simulation.
                            if (context.GameOrSimContext is GameContext gameContext) {
                                // One "heroHurt" trigger per board location entity is gathered
                                // into a single sequence.
                                List<IActionData> subActions = new List<IActionData>();

                                foreach (var boardLocationEntity in
                                    gameContext.GetGroup(GameMatcher.BoardLocationEntity)) {
                                    subActions.Add(new TriggerAnimationAction(boardLocationEntity.iD.value,
                                        new AnimationTrigger("heroHurt", null)));
                                }

                                // This sequence is added through ActionService to the HeroHurt
                                // queue instead of being yielded from this action.
                                ActionService.AddAction(gameContext, gameContext, new SequenceAction(subActions),
                                    ActionQueueName.HeroHurt);
                            }
                        } else if (target.isEnemy) {
                            yield return new TriggerSoundAction("enemyDamage");
                        } else if (target.GetCardType() == CardType.Prop) {
                            yield return new TriggerSoundAction("propDamage");
                        }

                        if (target.isHero) {
                            // The stats key is built from the enum name, e.g.
                            // "hpLostCausedByEnemy" for hero damage or "damageDealtWithTypeFire"
                            // for other targets.
                            context.GameOrSimContext.UpdateDungeonRunStats(old =>
                                old.Update($"hpLostCausedBy{source}", finalDamage));
                        } else {
                            context.GameOrSimContext.UpdateDungeonRunStats(old =>
                                old.Update($"damageDealtBy{source}", finalDamage));
                            context.GameOrSimContext.UpdateDungeonRunStats(old =>
                                old.Update($"damageDealtWithType{hurtType}", finalDamage));
                        }

                        // The health change comes after all feedback and passes the damage as a
                        // negative delta, together with the hurt type.
                        yield return new ModifyHealthAction(target.iD.value, -finalDamage, false, hurtType);
                    }
                }
            }
        }
    }
}
