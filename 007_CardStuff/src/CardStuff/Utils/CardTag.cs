/*
 * Tags a card behaviour provides or requires through ITaggedCardBehavior; numbers follow
 * declaration order, starting at Hammer = 0.
 */
namespace CardStuff.Utils
{
  public enum CardTag
  {
    Hammer,
    Sin,
    Heal,
    Aura,
    Sword,
    Disarm,
    Shuriken,
    Poison,
    Sleep,
    Bow,
    MovedWithoutWalking,
    Ranged,
    Push,
    Lightning,
    LightningOrb,
    Exert,
    MagicMissiles,
    Affliction,
    Potion,
    Scroll,
    Spell,
    ManaOrb,
    FireDamage,
    HolyDamage,
    Teleport,
    Stealth,
    Loot,
    Staff,
    LingeringFlame,
    Shield,
    Retreat,
    Dagger
  }
}
