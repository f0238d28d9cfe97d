using System.Collections.Generic;
using Action;
using Base.Card;
using Core.Action;
using Core.Card;
using Core.Utils;
using Entitas;

namespace Core.Card
{
    public class SoaringShieldFauxWeaponBehavior : BasicWeaponCardBehavior
    {
        public override AttackType GetAttackType()
        {
            return AttackType.Ranged;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return
                @"[b]Ranged[/b]";
        }

        public override string GetTextualAttackValue(IGameOrSimEntity card)
        {
            // The text shows only the multiplier followed by X, not a resolved number.
            return $"{DamageMultiplier(card.card.data.QualityModifier)}X";
        }

        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            // The simple value is 0. The real value comes from TryGetResolvedAttackValueAndType.
            return 0;
        }

        private int DamageMultiplier(int quality)
        {
            return CardStuff.Card.SoaringShieldsBehavior.Multiplier(quality);
        }

        private IGameOrSimEntity GetReferencedShield(IGameOrSimEntity weapon, IGameOrSimContext context)
        {
            if (weapon.hasSoaringShieldReference)
            {
                // The weapon stores only the shield's ID, so the entity is looked up again on each
                // call.
                var entity = context._GetEntityWithID(weapon.soaringShieldReference.shield);
                // A referenced shield only counts while it is still in the armor pile. Otherwise
                // this returns null.
                if (entity != null && entity.hasCardArea && entity.cardArea.Area == CardArea.HeroGearArmor)
                {
                    return entity;
                }
            }

            return null;
        }

        public override (int value, AttackType type)? TryGetResolvedAttackValueAndType(IGameOrSimEntity card, IGameOrSimContext context)
        {
            int value = 0;

            //get defense of soaring shields 
            var shield = GetReferencedShield(card, context);
            if (shield != null && shield.hasFinalDefenseValue)
            {
                // The cast to int truncates any fractional defense value.
                value = (int)shield.finalDefenseValue.value;
            }


            // Example: defense 4 with a multiplier of 3 gives 12. Without a valid shield, the
            // value stays 0 whatever the multiplier.
            value *= DamageMultiplier(card.card.data.QualityModifier);

            return (value, AttackType.Ranged);
        }

        public override IEnumerable<IActionData> OnAfterAttacksHaveHit(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, CardType targetType)
        {
            var shield = GetReferencedShield(weapon, context);
            if (shield != null)
            {
                // Once the shield leaves the armor slot, later lookups return null and the attack
                // value falls to 0.
                yield return new RequestDropCardAction(shield.iD.value, RequestDropReason.Used);
            }
        }
    }
}
