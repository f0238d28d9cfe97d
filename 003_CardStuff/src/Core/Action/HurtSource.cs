/*
 * Sources a hurt can come from, such as enemies, props, weapons, poison, falls and spells.
 */
using System;

namespace Core.Action
{
    public enum HurtSource
    {
        Enemy,
        Prop,
        Aura,
        Weapon,
        Armor,
        Scroll,
        Push,
        Poison,
        Sin,
        Backtrack,
        Trinket,
        Fall,
        Affliction,
        Contraption,
        Spell,
        Loot,
        Potion,
    }
}
