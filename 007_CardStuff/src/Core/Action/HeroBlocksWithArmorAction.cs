/*
 * Spreads blocked damage across the hero's armour cards, starting with the top one. For each card
 * it spends, it yields animations, sounds and that armour's own defend actions. Each pass takes as
 * much as the current top armour's final defence allows and records it in the run stats. It then
 * asks CombatService for the new top armour. The loop ends when the damage is used up, no armour
 * remains, or the top armour has not changed.
 */
using System.Collections.Generic;
using Action;
using Core.Card;
using Core.Service;

namespace Core.Action
{
    public class HeroBlocksWithArmorAction: SimpleAction
    {
        public readonly int blockedDamage;
        readonly bool forExert;

        public HeroBlocksWithArmorAction(int blockedDamage, bool forExert)
        {
            this.blockedDamage = blockedDamage;
            this.forExert = forExert;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var blockedDamageLeft = blockedDamage;
            var armor = CombatService.GetTopHeroArmor(context.GameOrSimContext);
            while (blockedDamageLeft > 0 && armor != null)
            {
                var b = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(armor.card.data);
                var acb = b as BasicArmorCardBehavior;
                
                // Example: 5 blocked damage against a top armour with defence 3 blocks 3 here and
                // leaves 2 for the next armour.
                var blockedByThisArmor = System.Math.Min(armor.finalDefenseValue.value, blockedDamageLeft);
                blockedDamageLeft -= blockedByThisArmor;
                
                context.GameOrSimContext.UpdateDungeonRunStats(old =>
                    old.Update($"damageBlockedWithArmor", blockedByThisArmor));

                yield return new ActivateCardAction(armor.iD.value, true);

                if (forExert)
                {
                    yield return new CardStuff.Action.TriggerSoundAction("exert");
                }
                else
                {
                    yield return new CardStuff.Action.TriggerSoundAction("armorBlock");
                    yield return new CardStuff.Action.TriggerAnimationAction(context.GameOrSimContext.HeroEntity.iD.value, new AnimationTrigger("blocked"));
                }


                yield return new CardStuff.Action.TriggerAnimationAction(armor.iD.value, new AnimationTrigger("damageNumber",
                    new Dictionary<string, object>
                    {
                        { "amount", blockedByThisArmor }
                    }));
                yield return acb.OnDefend(blockedByThisArmor, context.GameOrSimContext.HeroEntity,
                    armor, context.GameOrSimContext);
                yield return new DelayAction(1);

                foreach (var a in acb.OnAfterDefend(context.GameOrSimContext.HeroEntity, armor, context.GameOrSimContext))
                {
                    yield return a;
                }
                            
                yield return new DelayAction(10);

                // Checked because the armour's defend actions have run by this point and the
                // entity may no longer carry an ID.
                if (armor != null && armor.hasID)
                {
                    yield return new DeactivateCardAction(armor.iD.value);
                }

                var newArmor = CombatService.GetTopHeroArmor(context.GameOrSimContext);
                // If the same armour is still on top, spending it again would loop on one card
                // forever, so any remaining damage is dropped.
                if (newArmor == armor) break;
                armor = newArmor;
            }
        }
    }
}
