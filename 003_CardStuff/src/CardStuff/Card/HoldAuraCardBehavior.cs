/*
 * Aura that, while flipped, adds a quality-scaled defense bonus to armor through one
 * ModifyArmorDefenseBuff tied to the aura's entity. The bonus is read from the aura card's own
 * quality. For example, quality 2 gives +3 defense.
 */
using System.Collections.Generic;
using Action;

namespace CardStuff.Card
{
    /// <summary>
    /// While flipped, every Armor gets more defense.
    /// </summary>
    public class HoldAuraCardBehavior : BasicAuraCardBehavior
    {
        int DefenseBuff(int quality) => 1 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Armor gets +{defenseBuff} Defense";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("defenseBuff", DefenseBuff(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.DeactivateAura;
        }

        protected override IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The buff carries the source ID so it can be linked back to this aura.
            yield return new ModifyArmorDefenseBuff(DefenseBuff(card.card.data.QualityModifier), source);
        }
    }
}
