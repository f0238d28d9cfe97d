/*
 * Defines the records used as global buffs and debuffs. Each is an immutable class implementing
 * IBuff: a get-only Source holding the ID of the entity that applied it, plus readonly settings
 * where the effect needs them. Buffs are found by type, as BasicSpellCardBehavior does with
 * FilterBuffs<TheBlinkFruitBuff>. Trinkets create theirs with the card's own ID as Source, and
 * their deactivation removes global buffs by that same ID. Classes without settings act as flags
 * whose presence alone carries the effect. ProtectorBuff alone also holds logic, a static test on
 * a pair of board entities.
 */
using Action;
using Base.Board;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Source is set once in the constructor and Modifier is a readonly field, not a property;
    /// every buff in this file follows that pattern.
    /// </summary>
    public class ModifyWeaponAttackBuff : IBuff
    {
        /// <summary>
        /// Trinkets pass their own card ID here through GetBuffs, and RemoveGlobalBuffsFromSource
        /// is built with that same ID when the trinket deactivates.
        /// </summary>
        public EntityID Source { get; }
        public readonly int Modifier;

        public ModifyWeaponAttackBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    /// <summary>
    /// Adds StackThreshold next to the modifier. The constructor takes modifier, threshold, then
    /// source; both are int, so swapped arguments still compile.
    /// </summary>
    public class ModifyWeaponAttackIfStackIsLargeEnoughBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;
        public readonly int StackThreshold;

        public ModifyWeaponAttackIfStackIsLargeEnoughBuff(int modifier, int stackThreshold, EntityID source)
        {
            Modifier = modifier;
            Source = source;
            StackThreshold = stackThreshold;
        }
    }

    public class ModifyWeaponAttackIfAtBorderBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public ModifyWeaponAttackIfAtBorderBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    /// <summary>
    /// Has no Modifier field; its single integer is named Multiplier.
    /// </summary>
    public class ModifyWeaponAttackByStealthBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Multiplier;

        public ModifyWeaponAttackByStealthBuff(int multiplier, EntityID source)
        {
            Multiplier = multiplier;
            Source = source;
        }
    }

    /// <summary>
    /// Carries a Target ID next to Source. Both are EntityID and the constructor takes the target
    /// before the source, so swapped arguments would still compile.
    /// </summary>
    public class ModifyWeaponAttackIf8NeighborBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;
        public readonly EntityID Target;

        public ModifyWeaponAttackIf8NeighborBuff(int modifier, EntityID target, EntityID source)
        {
            Modifier = modifier;
            Source = source;
            Target = target;
        }
    }

    public class ModifyArmorDefenseBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public ModifyArmorDefenseBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class ModifyPoisonStrengthBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public ModifyPoisonStrengthBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }


    public class ModifyEnemyArmorBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public ModifyEnemyArmorBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class ModifyEnemyAttackBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public ModifyEnemyAttackBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class NightmareBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public NightmareBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class EverlastingPoisonBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public EverlastingPoisonBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class PoisonousPropsBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public PoisonousPropsBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class UnstableManaOrbsBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public UnstableManaOrbsBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class TripwiresBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public TripwiresBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class PiezoRingBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public PiezoRingBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class SwordArtisanBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public SwordArtisanBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class BowArtisanBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public BowArtisanBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class HammerArtisanBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public HammerArtisanBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class StaffArtisanBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public StaffArtisanBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class DaggerArtisanBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public DaggerArtisanBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    /// <summary>
    /// Like every class here without an integer field, it carries only its source, so holding it is
    /// all that signals the effect.
    /// </summary>
    public class HeroImmunePropDamageBuff : IBuff
    {
        public EntityID Source { get; }
        public HeroImmunePropDamageBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class HeroImmuneLightningBuff : IBuff
    {
        public EntityID Source { get; }
        public HeroImmuneLightningBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class HeroLightningDamageBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public HeroLightningDamageBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class TriboElectricityBuff : IBuff
    {
        public EntityID Source { get; }
        public TriboElectricityBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class AdditionalExertsBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public AdditionalExertsBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class PropDamageBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public PropDamageBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    /// <summary>
    /// Holds two integers, Duration and TriggerTimes, taken in that order before the source; since
    /// both are int, the compiler cannot catch them being swapped.
    /// </summary>
    public class ShurikenApplyPoisonBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Duration;
        public readonly int TriggerTimes;

        public ShurikenApplyPoisonBuff(int duration, int triggerTimes, EntityID source)
        {
            Duration = duration;
            TriggerTimes = triggerTimes;
            Source = source;
        }
    }

    public class PushingAppliesSleepBuff : IBuff
    {
        public EntityID Source { get; }

        public PushingAppliesSleepBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class PushingSwapsBuff : IBuff
    {
        public EntityID Source { get; }

        public PushingSwapsBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class PiercingBuff : IBuff
    {
        public EntityID Source { get; }

        public PiercingBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class PunctureBuff : IBuff
    {
        public EntityID Source { get; }

        public PunctureBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class MindOverMatterBuff : IBuff
    {
        public EntityID Source { get; }

        public MindOverMatterBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class SuperconductorBuff : IBuff
    {
        public EntityID Source { get; }

        public SuperconductorBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class StolenLocketBuff : IBuff
    {
        public EntityID Source { get; }

        public StolenLocketBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class AllBarrelsAreXBarrelsBuff : IBuff
    {
        public EntityID Source { get; }

        public AllBarrelsAreXBarrelsBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class AttackingPropsDoesNotDropWeaponBuff : IBuff
    {
        public EntityID Source { get; }

        public AttackingPropsDoesNotDropWeaponBuff(EntityID source)
        {
            Source = source;
        }
    }
    /// <summary>
    /// Named a debuff but built like the buffs and implementing the same IBuff interface, so it can
    /// go wherever an IBuff is taken, such as ApplyGlobalBuff.
    /// </summary>
    public class CannotGainGoldDebuff : IBuff
    {
        public EntityID Source { get; }

        public CannotGainGoldDebuff(EntityID source)
        {
            Source = source;
        }
    }

    /// <summary>
    /// Unlike most buffs here, the blank line puts Modifier apart from Source, but the shape is the
    /// same: one readonly integer set in the constructor.
    /// </summary>
    public class HeroHPLossModifierBuff : IBuff
    {
        public EntityID Source { get; }

        public readonly int Modifier;

        public HeroHPLossModifierBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class AllSinsAreRashnessBuff : IBuff
    {
        public EntityID Source { get; }

        public AllSinsAreRashnessBuff(EntityID source)
        {
            Source = source;
        }
    }
    public class WaitingAllowedBuff : IBuff
    {
        public EntityID Source { get; }

        public WaitingAllowedBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class AuraRepositionBuff : IBuff
    {
        public EntityID Source { get; }

        public AuraRepositionBuff(EntityID source)
        {
            Source = source;
        }
    }

    /// <summary>
    /// Carries a modifier; MagicMissileQuickCastBuff just below is a settings-free flag.
    /// </summary>
    public class MagicMissileDamageBuff : IBuff
    {
        public EntityID Source { get; }
        public readonly int Modifier;

        public MagicMissileDamageBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class MagicMissileQuickCastBuff : IBuff
    {
        public EntityID Source { get; }

        public MagicMissileQuickCastBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class EyeOfTheStormBuff : IBuff
    {
        public EntityID Source { get; }

        public EyeOfTheStormBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class PocketWormholeBuff : IBuff
    {
        public EntityID Source { get; }

        public PocketWormholeBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class AuramancersAmuletBuff : IBuff
    {
        public EntityID Source { get; }

        public AuramancersAmuletBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class CeridwensEarringBuff : IBuff
    {
        public EntityID Source { get; }

        public CeridwensEarringBuff(EntityID source)
        {
            Source = source;
        }
    }

    /// <summary>
    /// BasicSpellCardBehavior only checks whether at least one of these is active. While one is,
    /// spells offer an empty walking path, are picked up by teleport, and get a flip action at room
    /// start; the Source is not read there.
    /// </summary>
    public class TheBlinkFruitBuff : IBuff
    {
        public EntityID Source { get; }

        public TheBlinkFruitBuff(EntityID source)
        {
            Source = source;
        }
    }

    /// <summary>
    /// Holds only its source. The static WouldTakeDamageInstead reads no buff instance, so it can
    /// be called without one.
    /// </summary>
    public class ProtectorBuff : IBuff
    {
        public EntityID Source { get; }

        public ProtectorBuff(EntityID source)
        {
            Source = source;
        }

        /// <summary>
        /// Returns true only when every guard passes: both entities are on the board, both are
        /// flipped, both have distinct IDs, other is an enemy with health, BoardUtils.Are8Neighbors
        /// holds for their locations, and other's card BaseID is not "protector". Self is not
        /// required to be an enemy.
        /// </summary>
        public static bool WouldTakeDamageInstead(IGameOrSimEntity self, IGameOrSimEntity other, IGameOrSimContext context)
        {
            // Because || short-circuits left to right, the two iD values are read only after both
            // hasID checks succeed; an entity paired with itself gives false.
            if (
                !self.hasBoardLocation
                || !other.hasBoardLocation
                || !other.isEnemy
                || !other.hasHealth
                || !self.isCardFlipped
                || !other.isCardFlipped
                || !self.hasID
                || !other.hasID
                || self.iD.value == other.iD.value
            )
            {
                return false;
            }

            // The neighbor test reads both board locations, which the hasBoardLocation guards
            // above have already ensured.
            if (!BoardUtils.Are8Neighbors(self.boardLocation.location, other.boardLocation.location))
            {
                return false;
            }

            // For another card whose BaseID is "protector" the result is false even when every
            // other condition holds.
            if (other.card.data.BaseID == "protector")
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A settings-free flag like the ones above; only its source is stored.
    /// </summary>
    public class PreventHeroHealingBuff : IBuff
    {
        public EntityID Source { get; }
        public PreventHeroHealingBuff(EntityID source)
        {
            Source = source;
        }
    }

    public class ArmorOmniEquipBuff : IBuff
    {
        public EntityID Source { get; }
        public ArmorOmniEquipBuff(EntityID source)
        {
            Source = source;
        }
    }
}
