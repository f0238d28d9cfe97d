/*
 * Sets an entity's immunity flags from a card's modifier array, each flag true exactly when the
 * matching modifier appears in it.
 */
using System.Collections.Generic;
using CardStuff.Base.Card;

namespace CardStuff.Card
{
    internal class CardModifierUtils
    {
        internal static void ModifiersToComponents(IGameOrSimEntity e, CardModifier[] m)
        {
            // The set gives constant-time lookups and collapses duplicates; because every flag is
            // written, an empty array clears all eleven, and a modifier absent now undoes a flag
            // set by an earlier call.
            var s = new HashSet<CardModifier>(m);

            e.hasImmunityToWeaponAttacks = s.Contains(CardModifier.ImmunityToWeaponAttacks);
            e.hasImmunityToPoison = s.Contains(CardModifier.ImmunityToPoison);
            e.hasImmunityToTrinkets = s.Contains(CardModifier.ImmunityToTrinkets);
            e.hasImmunityToAuras = s.Contains(CardModifier.ImmunityToAuras);
            e.hasImmunityToFire = s.Contains(CardModifier.ImmunityToFire);
            e.hasImmunityToScrolls = s.Contains(CardModifier.ImmunityToScrolls);
            e.hasImmunityToHoly = s.Contains(CardModifier.ImmunityToHoly);
            e.hasImmunityToLightning = s.Contains(CardModifier.ImmunityToLightning);
            e.hasImmunityToPush = s.Contains(CardModifier.ImmunityToPush);
            e.hasImmunityToSpells = s.Contains(CardModifier.ImmunityToSpells);
            e.hasImmunityToSleep = s.Contains(CardModifier.ImmunityToSleep);
        }
    }
}
