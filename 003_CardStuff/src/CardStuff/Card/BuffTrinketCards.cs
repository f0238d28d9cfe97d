/*
 * Defines trinkets that hand fixed buffs to BasicTrinketCardBehavior through GetBuffs, each buff
 * taking the trinket's entity ID as its source. GetBuffs here receives only the source and no
 * card, so no amount can depend on quality; every amount is a literal. Every trinket returns false
 * from CanGetMultiple. Where a description shows an amount, it repeats the literal passed to the
 * buff.
 */
using System.Collections.Generic;
using Base.Card;
using CardStuff.Utils;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Trinkets whose whole rule is a global buff held while they are equipped.
    /// </summary>
    public class EverlastingPoisonTrinketCardBehavior : BasicTrinketCardBehavior
    {
        /// <summary>
        /// The 3 in this text is a literal and must match the 3 passed to EverlastingPoisonBuff
        /// below.
        /// </summary>
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]+3 Poison[/b] application";
        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.Poison; }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.Poison; }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source) { yield return new EverlastingPoisonBuff(3, source); }
    }

    public class EyeOfTheStormTrinketCardBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Lightning Orbs[/b] gain: [b]immune[/b], instead [b]+1 Timer[/b]";
        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.Timer; }
        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) { yield return new CardDataID("lightningOrb"); }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.LightningOrb; }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source) { yield return new EyeOfTheStormBuff(source); }
    }

    public class FrenzyTrinketCardBehavior : BasicTrinketCardBehavior
    {
        /// <summary>
        /// This trinket yields two buffs, so hero weapons and monsters both gain the same 2 Attack.
        /// </summary>
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Weapons and Monsters have +2 Attack";
        public override bool CanGetMultiple() => false;
        protected override IEnumerable<IBuff> GetBuffs(EntityID source)
        {
            yield return new ModifyWeaponAttackBuff(2, source);
            yield return new ModifyEnemyAttackBuff(2, source);
        }
    }

    public class MedusasRingTrinketCardBehavior : BasicTrinketCardBehavior
    {
        /// <summary>
        /// The 3 here matches the amount passed to PoisonousPropsBuff, which carries the
        /// prop-destruction trigger itself.
        /// </summary>
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Destroy Prop: apply [b]3 Poison[/b] to all Monsters, [b]Poison[/b] triggers";
        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.Poison; }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source) { yield return new PoisonousPropsBuff(3, source); }
    }

    public class PierceRingTrinketCardBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Hero's Ranged attacks gain [b]Piercing Projectiles[/b]";
        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.PiercingProjectiles; }
        /// <summary>
        /// Requires the Ranged tag, which BlinkWand provides.
        /// </summary>
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.Ranged; }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source) { yield return new PiercingBuff(source); }
    }

    public class StaffArtisanTrinketCardBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Staffs have +{attack} Attack and gain [b]Equip[/b]: [b]equip {manaOrb}[/b]";
        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            // The placeholder 2 and the 2 passed to StaffArtisanBuff are separate literals, so
            // change them together.
            yield return ("attack", 2);
            yield return ("manaOrb", CardNames.Generate(new CardDataID("manaOrb")));
        }
        public override bool CanGetMultiple() => false;
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.Staff; }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source) { yield return new StaffArtisanBuff(2, source); }
    }

    public class SubtleBodyCharmTrinketCardBehavior : BasicTrinketCardBehavior
    {
        /// <summary>
        /// AuraRepositionBuff carries the swap behavior; this trinket only supplies it with its ID
        /// as the source.
        /// </summary>
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Deactivate[/b] Aura: swap place instead";
        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.DeactivateAura; }
        public override IEnumerable<CardTag> RequiresTags() { yield return CardTag.Aura; }
        protected override IEnumerable<IBuff> GetBuffs(EntityID source) { yield return new AuraRepositionBuff(source); }
    }

    /// <summary>
    /// Its rule equips Armor Plates, a card that no code names, so it is the plain trinket.
    /// </summary>
    public class BhimasRingTrinketCardBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";
        public override bool CanGetMultiple() => false;
    }
}
