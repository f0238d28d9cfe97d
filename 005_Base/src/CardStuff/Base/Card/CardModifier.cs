/*
 * Card immunity flags, written to JSON by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CardStuff.Base.Card
{
    /// <summary>
    /// StringEnumConverter stores member names, so renaming a member breaks saved JSON while
    /// reordering does not.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CardModifier
    {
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
    }
}
