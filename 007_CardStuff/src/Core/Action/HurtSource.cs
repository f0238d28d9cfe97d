/*
 * What dealt damage, each member pinned to an explicit number from Monster = 0 to Potion = 16.
 */
namespace Core.Action
{
  public enum HurtSource
  {
    Monster = 0,
    Prop = 1,
    Aura = 2,
    Weapon = 3,
    Armor = 4,
    Scroll = 5,
    Push = 6,
    Poison = 7,
    Sin = 8,
    Backtrack = 9,
    Trinket = 10,
    Fall = 11,
    Affliction = 12,
    Contraption = 13,
    Spell = 14,
    Loot = 15,
    Potion = 16
  }
}
