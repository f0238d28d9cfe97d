/*
 * Damage kinds: regular, fire, lightning, holy and poison.
 */
using System;

namespace Core.Action
{
    public enum HurtType
    {
        Regular,
        Fire,
        Lightning,
        Holy,
        Poison,
    }
}
