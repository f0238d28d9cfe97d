/*
 * Defines six auras that differ only in their text, keywords, tags and the buff objects they hand
 * to BasicAuraCardBehavior through GetBuffs. Each buff takes the aura's entity ID as its source.
 * Amounts that depend on quality are read from the card's own data when the buffs are built. The
 * same helper methods feed both the description placeholders and the buffs, so the text and the
 * effect stay in step.
 */
using System.Collections.Generic;
using Base.Card;
using CardStuff.Utils;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Auras whose whole rule is a global buff held while they are flipped on the board.
    /// </summary>
    public class KindlingFlameAuraCardBehavior : BasicAuraCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Spells and Scrolls deal [b]double fire damage[/b] while there is a [b]{lingeringFlame}[/b]";
        /// <summary>
        /// The placeholder resolves the display name of the lingeringFlame card through CardNames,
        /// and GetRelatedCards points at the same card ID.
        /// </summary>
        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield return ("lingeringFlame", CardNames.Generate(new CardDataID("lingeringFlame"))); }
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.FireDamage; }
        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) { yield return new CardDataID("lingeringFlame"); }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.LingeringFlame; }
        /// <summary>
        /// Passes no amount, so quality has no effect on this aura.
        /// </summary>
        protected override IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context) { yield return new KindlingFlameBuff(source); }
    }

    public class NightmareAuraCardBehavior : BasicAuraCardBehavior
    {
        /// <summary>
        /// Damage cap per card: 3 at quality 0, 5 at quality 2.
        /// </summary>
        public int MaxDamage(int quality) => 3 + quality;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]End of Turn[/b]: cards take damage equal to their Sleep ({maxDamage} max)";
        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield return ("maxDamage", MaxDamage(quality)); }
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.Sleep; }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.Sleep; }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context) { yield return new NightmareBuff(MaxDamage(card.card.data.QualityModifier), source); }
    }

    public class SuperconductorAuraCardBehavior : BasicAuraCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Lightning[/b] deals 1 less damage, but triggers twice as often";
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.LightningX; }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.Lightning; }
        /// <summary>
        /// No amount is passed, so the damage and trigger changes described in the text are left to
        /// SuperconductorBuff itself.
        /// </summary>
        protected override IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context) { yield return new SuperconductorBuff(source); }
    }

    public class StrongholdAuraCardBehavior : BasicAuraCardBehavior
    {
        /// <summary>
        /// Weapon bonus: 2 at quality 0, 4 at quality 2. ToArms uses the same formula.
        /// </summary>
        public int AttackBuff(int quality) => 2 + quality;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Weapons have +{attackBuff} Attack while the Hero is an 8-neighbor";
        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield return ("attackBuff", AttackBuff(quality)); }
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.EightNeighbor; }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The buff binds the hero's ID at the moment the buffs are built. With no hero entity,
            // the aura yields no buff at all.
            if (context.HeroEntity != null) yield return new ModifyWeaponAttackIf8NeighborBuff(AttackBuff(card.card.data.QualityModifier), context.HeroEntity.iD.value, source);
        }
    }

    public class ToArmsAuraCardBehavior : BasicAuraCardBehavior
    {
        public int AttackBuff(int quality) => 2 + quality;
        /// <summary>
        /// Minimum number of equipped weapons; it is handed to the buff and shown in the text.
        /// </summary>
        public int Threshold => 2;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Weapons have +{attackBuff} Attack while at least {threshold} Weapons are equipped";
        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("attackBuff", AttackBuff(quality));
            yield return ("threshold", Threshold);
        }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context) { yield return new ModifyWeaponAttackIfStackIsLargeEnoughBuff(AttackBuff(card.card.data.QualityModifier), Threshold, source); }
    }

    public class UnstableEnergyAuraCardBehavior : BasicAuraCardBehavior
    {
        /// <summary>
        /// Lightning strength per destroyed orb: 2 at quality 0, 3 at quality 1.
        /// </summary>
        public int Damage(int quality) => 2 + quality;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Destroy [b]Mana Orb[/b]: trigger [b]Lightning {damage}[/b]";
        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield return ("damage", Damage(quality)); }
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.LightningX; }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.ManaOrb; }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context) { yield return new UnstableManaOrbsBuff(Damage(card.card.data.QualityModifier), source); }
    }

    public class PoisonTheWellAuraCardBehavior : BasicAuraCardBehavior
    {
        /// <summary>
        /// Extra poison per trigger: 1 at quality 0, 2 at quality 1.
        /// </summary>
        public int TriggerPoison(int quality) => 1 + quality;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]+{triggerPoison} Poison[/b] trigger";
        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield return ("triggerPoison", TriggerPoison(quality)); }
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.Poison; }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.Poison; }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context) { yield return new ModifyPoisonStrengthBuff(TriggerPoison(card.card.data.QualityModifier), source); }
    }
}
