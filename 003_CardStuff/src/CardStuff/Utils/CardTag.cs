/*
 * Card tags. ITaggedCardBehavior reports which of these a card provides and which it requires.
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
		Teleport,
		Stealth,
		Loot,
		Staff,
		LingeringFlame,
		Shield,
		Retreat
	}
}
