/*
 * Spreads a given amount of blocked damage across the hero's armor cards, starting with the top
 * one, and turns it into a stream of actions. For each armor it takes up to that armor's final
 * defense value and records that amount in the run stats. It then activates the card, plays sound
 * and animation feedback, runs the armor behavior's defend hooks, waits, and deactivates the card.
 * After that it asks for the top armor again. The loop ends when the damage is used up, no armor
 * is left, or the top armor is unchanged.
 */
using System.Collections.Generic;
using Action;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using Core.Card;
using Core.Service;

namespace Core.Action {
    public class HeroBlocksWithArmorAction : SimpleAction {
        public readonly int  blockedDamage;
        /// <summary>
        /// When true, the "exert" sound replaces the usual block sound and the hero's "blocked"
        /// animation.
        /// </summary>
        private readonly bool forExert;

        public HeroBlocksWithArmorAction(int blockedDamage, bool forExert) {
            this.blockedDamage = blockedDamage;
            this.forExert      = forExert;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var blockedDamageLeft = blockedDamage;

            var armor = CombatService.GetTopHeroArmor(context.GameOrSimContext);

            // Example: blockedDamage 5 and a top armor with defense 3 blocks 3 here, and the next
            // armor gets the remaining 2.
            while (blockedDamageLeft > 0 && armor != null) {
                var behavior = CardRepository.GenerateCardBehaviorFromData(armor.card.data);
                // The behavior is rebuilt from the card data so that its OnDefend and
                // OnAfterDefend hooks can run for this armor.
                var acb      = behavior as BasicArmorCardBehavior;

                var blockedByThisArmor = global::System.Math.Min(armor.finalDefenseValue.value, blockedDamageLeft);
                blockedDamageLeft -= blockedByThisArmor;

                context.GameOrSimContext.UpdateDungeonRunStats(old =>
                    old.Update($"damageBlockedWithArmor", blockedByThisArmor));

                yield return new ActivateCardAction(armor.iD.value, true);

                if (forExert) {
                    yield return new TriggerSoundAction("exert");
                } else {
                    yield return new TriggerSoundAction("armorBlock");
                    yield return new TriggerAnimationAction(context.GameOrSimContext.HeroEntity.iD.value,
                        new AnimationTrigger("blocked", null));
                }

                yield return new TriggerAnimationAction(armor.iD.value,
                    new AnimationTrigger("damageNumber", new Dictionary<string, object>() {
                        {"amount", blockedByThisArmor}
                    }));

                // OnDefend is wrapped so that it runs only when the wrapper executes, after the
                // feedback above, using that moment's execution context.
                yield return new WrapperAction((e, payload) => new ActionResultFinished(
                    acb.OnDefend(blockedByThisArmor, e.GameOrSimContext.HeroEntity, armor, e.GameOrSimContext)
                ));
                yield return new DelayAction(1);

                foreach (var data in acb.OnAfterDefend(context.GameOrSimContext.HeroEntity, armor,
                                                       context.GameOrSimContext)) {
                    yield return data;
                }

                yield return new DelayAction(10);
                if (armor != null && armor.hasID) {
                    yield return new DeactivateCardAction(armor.iD.value);
                }

                // The top armor is fetched again after the hooks, so the next pass uses whatever
                // armor is on top at that point.
                var newArmor = CombatService.GetTopHeroArmor(context.GameOrSimContext);
                if (newArmor == armor) {
                    //safeguard
                    break;
                }

                armor = newArmor;
            }
        }
    }
}
