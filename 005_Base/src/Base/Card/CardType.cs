/*
 * Lists every card kind; blank lines split members into groups, and values follow declaration
 * order, so inserting a member shifts later values.
 */
namespace Base.Card
{
    public enum CardType
    {
        Armor,
        Weapon,
        Scroll,

        Spell,
        Aura,
        Monster,
        Boss,
        Prop,

        Hero,
        Door,
        LockedDoor,
        Exit,
        Hallway,
        Backtrack,

        Loot,
        Sin,
        Trinket,
        NPC,
        Contraption,
        Affliction,
        Punishment,
        CapturedHero,
        Quest,
        Potion
    }
}
