/*
 * Identifiers for keywords a card can show, as returned by ICardBehavior.GenerateKeywords; no
 * values are given, so Ethereal is 0 and each member adds one.
 */
namespace CardStuff.Card
{
    public enum KeywordID
    {
        Ethereal,
        QuickEquip,
        SlowEquip,
        Sturdy,
        Linked,
        LightningX,
        Poison,
        Ranged,
        DiagonalAttack,
        QuickAttack,
        SlowAttack,
        AutoEquip,
        Push,
        Sleep,
        Eager,
        Rigged,
        Cowardly,
        Retreat,
        Timer,
        SlowCast,
        QuickCast,
        ExitRoom,
        PiercingProjectiles,
        Drop,
        Immune,
        Heal,
        Origin,
        EightNeighbor,
        FourNeighbor,
        ExertX,
        FocusX,
        DeactivateAura,
        MultipleWeaponUses,
        MultipleSpellUses,
        MultipleScrollUses,
        Sins,
        Equip,
        Prepare,
        Rounding,
        Final,
        QuestItem,
        OverkillX,
        BossImmunity,
        Replaceable,
        Stealth,
        ActiveEffect,
        Temporary,
        QuickInteract,

        /// <summary>
        /// Card category names; blank lines do not affect numbering, so inserting a member anywhere
        /// above shifts the numbers of everything after it.
        /// </summary>
        Armor,
        Arcana,
        Weapon,
        Scroll,
        Spell,
        Contraption,
        Affliction,
        Trinket,
        Monster,
        Boss,
        Prop,
        Aura,

        Hero,
        LockedDoor,
        Door,
        Hallway,
        Exit,
        Backtrack,
        Punishment,
        Loot,
        Quest,
        Potion,

        Sin,

        Hidden,
        ValidSpellTargetHealth,
        ValidSpellTargetEmpty,
        ValidSpellTargetScroll,
        ValidSpellTargetHero,
        ValidSpellTargetTeleport,

        FireDamage,
        HolyDamage,

        TeleportCharge,
        RangedDiagonalAttack,
        OmniEquip,
        OmniCast,

        Shifty,
        OneShot,

        DeckDamage,

        /// <summary>
        /// Immunity keywords; HurtType's Fire, Lightning, Holy and Poison each have a matching
        /// ImmunityTo member here.
        /// </summary>
        ImmunityToWeaponAttacks,
        
        ImmunityToTrinkets,
        ImmunityToAuras,
        ImmunityToFire,
        ImmunityToScrolls,
        ImmunityToSleep,
        ImmunityToPoison,
        ImmunityToPush,
        ImmunityToSpells,
        ImmunityToLightning,
        ImmunityToHoly,
        ImmunityToFalling,

        /// <summary>
        /// Same names as the first three MovementType members with a prefix, but their numbers
        /// differ, so converting between the two needs the name, not a cast.
        /// </summary>
        MovementTypeWalkOnlyStraightTowardsHero4Neighbor,
        MovementTypeWalkOnlyDiagonalTowardsHero8Neighbor,
        MovementTypeWalkStraightAndDiagonalTowardsHero4Neighbor
    }
}
