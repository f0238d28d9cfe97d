/*
 * Resolves the hammer's attack at use time from the hero's defense, while its printed value stays
 * X.
 */
using System.Collections.Generic;
using Base.Card;
using KeywordID = CardStuff.Card.KeywordID;

namespace Core.Card
{
    /// <summary>
    /// Slow hammer whose attack is the hero's Defense times a multiplier.
    /// </summary>
    public class BattleHammerCardBehavior : BasicHammerCardBehavior
    {
        /// <summary>
        /// Quality 0 gives x2, quality 1 gives x3.
        /// </summary>
        public int Multiplier(int quality) => 2 + quality;

        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 0;

        public override string GetTextualAttackValue(IGameOrSimEntity card) => "X";

        public override (int value, AttackType type)? TryGetResolvedAttackValueAndType(IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Takes the hammer base's value and type; Value throws if the base returns null.
            var hammer = base.TryGetResolvedAttackValueAndType(card, context).Value;
            // Defense counts as 0 without a hero or without a defense value, leaving only the base
            // value.
            var defense = context.HeroEntity != null && context.HeroEntity.hasDefenseValue ? context.HeroEntity.defenseValue.value : 0;
            // For example, defense 4 at quality 1 adds 4 x 3 = 12 to the base value, keeping the
            // base's attack type.
            return (hammer.value + defense * Multiplier(card.card.data.QualityModifier), hammer.type);
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Slow Attack[/b], [b]X[/b]: Hero Defense x {multiplier}";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("multiplier", Multiplier(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.SlowAttack;
        }
    }
}
