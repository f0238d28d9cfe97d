using System.Collections.Generic;
using CardStuff.Base.Card;

namespace CardStuff.Card
{
    internal class CardModifierUtils
    {
        /// <summary>
        /// Sets every immunity flag on the entity from the modifier list, overwriting any earlier
        /// values. Modifiers with no matching flag are ignored.
        /// </summary>
        internal static void ModifiersToComponents(IGameOrSimEntity e, CardModifier[] m)
        {
            // The set collapses duplicate modifiers and makes each lookup constant-time. A null
            // array throws ArgumentNullException, and an empty array clears every flag.
            var s = new HashSet<CardModifier>(m);

            // Each flag is assigned either true or false, so an immunity that is missing from the
            // card is switched off rather than left as it was.
            e.hasImmunityToWeaponAttacks = s.Contains(CardModifier.WeaponAttackImmunity);
            e.hasImmunityToPoison = s.Contains(CardModifier.PoisonImmunity);
            e.hasImmunityToTrinkets = s.Contains(CardModifier.TrinketImmunity);
            e.hasImmunityToAuras = s.Contains(CardModifier.AuraImmunity);
            e.hasImmunityToFire = s.Contains(CardModifier.FireImmunity);
            e.hasImmunityToScrolls = s.Contains(CardModifier.ScrollImmunity);
            e.hasImmunityToHoly = s.Contains(CardModifier.HolyImmunity);
            e.hasImmunityToLightning = s.Contains(CardModifier.LightningAndHolyImmunity);
            e.hasImmunityToPush = s.Contains(CardModifier.PushImmunity);
            e.hasImmunityToSpells = s.Contains(CardModifier.SpellImmunity);
            e.hasImmunityToSleep = s.Contains(CardModifier.SleepImmunity);
        }
    }
}
