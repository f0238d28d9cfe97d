using Action;
using Base;
using Base.Board;
using Base.Card;
using Base.Utils;
using DesperateDevs.Utils;
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Godot;

//---------//
// Generic //
//---------//

// Component
// Marks the hero game entity
[Game, Sim, Unique]
public sealed class HeroComponent : IComponent, IPersistableComponent
{
}

//-----------//
// Collected //
//-----------//

// Component
// Stores how much gold has been collected during this dungeon run
// Initialized to zero automatically
[Event(EventTarget.Self), Game, Sim, Unique]
public sealed class CollectedGoldComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Counts up from zero for the whole run. The Event attribute lets listeners react to every
    /// replacement of this value.
    /// </summary>
    public int value;
}

// Component
// Stores how many keys have been collected during this dungeon run
// Initialized to zero automatically
[Event(EventTarget.Self), Game, Sim, Unique]
public sealed class CollectedKeysComponent : IComponent, IPersistableComponent
{
    public int value;
}

//--------//
// Quests //
//--------//

// Component
// Stores quests that are done or otherwise lost
[Event(EventTarget.Self), Game, Sim, Unique]
public sealed class QuestStateComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Both arrays hold quest ids. Readers must cope with either array being null, because no
    /// initializer is given here.
    /// </summary>
    public string[] completedQuests;
    public string[] failedQuests;
}

// Component
[Game, Sim]
public sealed class QuestDetailsComponent : IComponent, IPersistableComponent
{
    public IQuestDetails details;
}

// Component
[Game, Sim]
public sealed class QuestIDComponent : IComponent, IPersistableComponent
{
    public string questID;
}

//-----//
// Run //
//-----//

// Component
[Event(EventTarget.Self), Game, Sim, Unique]
public sealed class DungeonRunStatsComponent : IComponent, IPersistableComponent
{
    public DungeonRunStatsV1 value;
}

// Component
// Initialized to an empty array automatically
[Game, Sim, Unique]
public sealed class DungeonRunDeckComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The empty array default means readers never meet null on a freshly added component.
    /// </summary>
    public CardDataID[] cards = new CardDataID[] { };
}

// Component
// Initialized to an empty array automatically
[Game, Sim, Unique]
public sealed class BanishedCardsComponent : IComponent, IPersistableComponent
{
    public CardDataID[] cards = new CardDataID[] { };
}

// Component
// Initialized to an empty array automatically
[Event(EventTarget.Self), Game, Sim, Unique]
public sealed class EnemiesDefeatedComponent : IComponent, IPersistableComponent
{
    public CardDataID[] enemies = new CardDataID[] { };
}

// Component
// Marks an entity by a unique EntityID
// EntityIDs have to be restored in ActionCatchUp because they are used
// for further events. E.g. with IDComponent and EntityID -> AffectCard
// -> PossiblyTransitionCard -> Attach Poison component -> EntityID has to be correctly
// restored before it can be used in the attach poison methods to target correctly.
[Game, Sim, InputAttribute]
public class IDComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The primary index allows lookup of an entity by its EntityID. Two entities carrying the same
    /// value break that lookup, so every id must be unique within the context.
    /// </summary>
    [PrimaryEntityIndex]
    public EntityID value;
}

// Component
[Event(EventTarget.Self), Game]
public sealed class PositionComponent : IComponent
{
    public Godot.Vector2 value;
}

// Component
[Event(EventTarget.Self), Game]
public sealed class RotationComponent : IComponent
{
    public Godot.Quat value;
}

// Component
// Contains one value for scale because only uniform scaling is required
[Event(EventTarget.Self), Game]
public sealed class ScaleComponent : IComponent
{
    /// <summary>
    /// A single float stands for uniform scaling. A value of 2 doubles both axes.
    /// </summary>
    public float value;
}

// Component
// The turn tick
// Automatically initializes to 0
[Event(EventTarget.Self), Game, Sim, Unique]
public sealed class TurnComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// This tick counter is persisted, so after a reload it resumes from the stored turn instead of
    /// restarting at 0.
    /// </summary>
    public int turn;
}

// UI Component
// Marks an entity for quickturn execution, i.e. actions executed without animations
// This happens when you e.g. spam your click around
[Game, Sim, Unique]
public sealed class QuickTurnComponent : IComponent
{
}

// UI Component
// Represents the current phase in a room
[Game, Unique]
public sealed class RoomPhaseComponent : IComponent
{
    /// <summary>
    /// Only the Game context holds this value, because it is UI state. The simulation cannot read
    /// it.
    /// </summary>
    public RoomPhase phase;
}

// UI Component
// Marks for persisting whether the mouse is hovering a card or not
[Game, Unique]
public sealed class UIMouseHoveredComponent : IComponent
{
}

// UI Component
// Marks for persisting whether a touch press is happening or not
[Game, Unique]
public sealed class UITouchPressedComponent : IComponent
{
}

// UI Component
[Game]
public sealed class QueuedUIActionComponent : IComponent
{
    /// <summary>
    /// The tick at which the queued UI action is due. The action applies to the entity with the
    /// EntityID in target.
    /// </summary>
    public int atTick;
    public EntityID target;
}

// UI Component
// Marks for persisting whether a UI action is currently executing or not
[Game, Unique]
public sealed class CurrentUIActionComponent : IComponent
{
}

// UI Component
// Marks for persisting the ui action queue
[Event(EventTarget.Self), Game, Unique]
public sealed class UIActionQueueComponent : IComponent
{
    /// <summary>
    /// Board locations are kept in queue order. The empty default keeps length checks valid before
    /// anything is queued.
    /// </summary>
    public BoardLocation[] queue = new BoardLocation[] { };
}

//---------------//
// Board modifier //
//---------------//

// Component
// Describes the total attack value of a card or room
// Automatically initializes value to 0 and type to None
[Event(EventTarget.Self), Game, Sim]
public sealed class AttackValueComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The base attack before modifiers. The final value is kept in FinalAttackValueComponent.
    /// </summary>
    public int value;
    public AttackType attackType;

    // A quick attack is one where the attack is moved from the card to the unity area.
    // Multiple quick attacks move their attack value in increments instead of all at once.
    public bool quickAttack;

    // A slow attack is one where the attack is discharged from the card to the player
    public bool slowAttack;
}

// Component
// Describes an attack value modifier of a card or room
// Automatically initializes value to 0
[Event(EventTarget.Self), Game, Sim]
public sealed class AttackValueModifierComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The modifier is signed and applies to the base attack value. A negative number lowers the
    /// attack.
    /// </summary>
    public int modifier;
}

// Component
// Describes the completed calculated attack value after all modifier effects are applied
// Will be removed at the start of the player's next enemies turn stage.
[Event(EventTarget.Self), Game, Sim]
public sealed class FinalAttackValueComponent : IComponent
{
    /// <summary>
    /// This value is not persistable, unlike the base value. It is derived from base plus modifiers
    /// and is rebuilt rather than saved.
    /// </summary>
    public int value;
    public AttackType attackType;

    // A quick attack is one where the attack is moved from the card to the unity area.
    // Multiple quick attacks move their attack value in increments instead of all at once.
    public bool quickAttack;

    // A slow attack is one where the attack is discharged from the card to the player
    public bool slowAttack;
}

// Component
// Describes the total defense value of a card or room
// Automatically initializes value to 0
[Event(EventTarget.Self), Game, Sim]
public sealed class DefenseValueComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The base defense. Modifiers are kept separately so the base survives when they are removed.
    /// </summary>
    public int value;
}

// Component
// Describes a defense value modifier of a card or room
// Automatically initializes value to 0
[Event(EventTarget.Self), Game, Sim]
public sealed class DefenseValueModifierComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The signed adjustment added on top of DefenseValueComponent.
    /// </summary>
    public int modifier;
}

// Component
// Describes the completed calculated defense value after all modifier effects are applied
[Event(EventTarget.Self), Game, Sim]
public sealed class FinalDefenseValueComponent : IComponent
{
    /// <summary>
    /// Like the final attack value, this is derived and not persisted.
    /// </summary>
    public int value;
}

// Component
// Describes on what the spell is executed and within what time frame
// Default to None target and Non-quick execution
[Event(EventTarget.Self), Game, Sim]
public sealed class FinalSpellTargetComponent : IComponent
{
    /// <summary>
    /// quickCast and slowCast mirror the quickAttack and slowAttack flags on the attack components.
    /// </summary>
    public SpellTarget spellTarget;
    public bool quickCast;
    public bool slowCast;
}

//--------------//
// Health chain //
//--------------//

// Component
// Health [0, Max]
[Event(EventTarget.Self), Game, Sim]
public sealed class HealthComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// value should stay within 0..max. For example, healing 5 at 18 of 20 should end at 20, not
    /// 23.
    /// </summary>
    public int value;
    public int max;
}

// Component
// How many ticks the person charges the action
// Initialized to 0
[Event(EventTarget.Self), Game, Sim]
public sealed class ChannellingComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The value is counted in ticks. At 0 no charge is pending.
    /// </summary>
    public int value;
}

// Component
// How many ticks the person is teleported
// Initialized to 0
[Event(EventTarget.Self), Game, Sim]
public sealed class TeleportCounterComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The value is counted in ticks, starting from 0.
    /// </summary>
    public int value;
}

//------------//
// Hero state //
//------------//

// Component
// Describes the current state that the hero is in when entering a new room
// It can be either Teleported or Calculated so that quick actions don't count for stagger
[Game, Sim]
public sealed class HeroRoomStateComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// A Teleported or Calculated state keeps quick actions out of the stagger count when the hero
    /// enters a room.
    /// </summary>
    public HeroRoomState state;
}

//--------------------------//
// Render action components //
//--------------------------//

// Component
// Used to force a certain mezzanine number, with the following board state.
[Game, Sim]
public sealed class ForcedNextMezzanineNumberComponent : IComponent
{
    /// <summary>
    /// This value overrides the mezzanine number that the next board state would otherwise use.
    /// </summary>
    public int nextMezzanineNumber;
}

// Component
// Describes how many times the effect for this entity still sleeps
// Initialized to 0
[Game, Sim]
public sealed class SleepingComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The remaining count of sleeps. At 0 the effect is no longer sleeping.
    /// </summary>
    public int value;
}

// Component
// Describes a invisible effect (e.g. Camouflage)
// Initialized to 0
[Game, Sim]
public sealed class StealthComponent : IComponent, IPersistableComponent
{
    public int value;
}

// Component
// Describes how many ticks poison lasts
// Initialized to 0
[Game, Sim]
public sealed class PoisonComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The remaining poison duration in ticks.
    /// </summary>
    public int value;
}

//-------//
// Board //
//-------//

// Component for persistance
[Game, Sim]
public sealed class PreviousBoardLocationComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The location is persisted so that the prior board position survives a save and reload.
    /// </summary>
    public BoardLocation location;
}

// Component
// Holds an offset to cause a sticky effect
[Game, Sim]
public sealed class StickyOffsetComponent : IComponent, IPersistableComponent
{
    public int offset;
}

// Component
// Marks an enemy card
[Game, Sim]
public sealed class EnemyComponent : IComponent, IPersistableComponent
{
}

// Component
// Marks a boss card
[Game, Sim]
public sealed class BossComponent : IComponent, IPersistableComponent
{
}

// Component
// The current phase of a boss
[Game, Sim]
public sealed class BossPhaseComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// The phase number of the boss. It is persisted so that a reload keeps the boss in the same
    /// phase.
    /// </summary>
    public int phase;
}

// Component
// Marks that an immunity items are available for a specific boss.
[Game, Sim]
[FlagPrefix("has")]
public sealed class BossImmunityComponent : IComponent, IPersistableComponent
{
}

// Component
// Marks that a card has attacked this turn.
[Game, Sim]
[FlagPrefix("has")]
public sealed class AttackedThisTurnComponent : IComponent
{
}

// Component
// Marks that a card has been attacked this turn
[Game, Sim]
[FlagPrefix("has")]
public sealed class BeenAttackedThisTurnComponent : IComponent
{
}

// Component
// Marks that the card has moved this turn
[Game, Sim]
public sealed class MovedThisTurnComponent : IComponent
{
}

// Component
// Marks that the card is doing an attack with the given weapon
[Game, Sim]
public sealed class AttackingWithWeaponComponent : IComponent
{
    /// <summary>
    /// Holds the EntityID of the weapon entity, so it must refer to an entity that still exists
    /// while the attack runs.
    /// </summary>
    public EntityID withWeapon;
}

// Component
// Marks that the hero has the shield soaring card equipped and holding a reference to the card.
[Game, Sim]
public sealed class SoaringShieldReferenceComponent : IComponent, IPersistableComponent
{
    /// <summary>
    /// Holds a reference to the shield card entity by EntityID, which is persisted together with
    /// the hero.
    /// </summary>
    public EntityID shield;
}

//-----------------//
// Projectile prop //
//-----------------//

// Component
[Game]
public sealed class ProjectileComponent : IComponent
{
    /// <summary>
    /// The start and target points and the distance describe one straight flight of the projectile.
    /// </summary>
    public ProjectileType type;
    public Vector2 start;
    public Vector2 target;
    public Vector2 deltaUnit;
    public float dist;
}

// Component
[Game]
public sealed class ProjectileMovementComponent : IComponent
{
    /// <summary>
    /// This field tracks how far the projectile has advanced toward its target.
    /// </summary>
    public float targetApproach;
}

//-------------//
// Immunity    //
//-------------//

// Component
// Marks a card that is immune against weapon attacks
[Game, Sim]
[FlagPrefix("has")]
public sealed class ImmunityToWeaponAttacksComponent : IComponent, IPersistableComponent
{
}

// Component
// Marks a card that is immune against trinkets
[Game, Sim]
[FlagPrefix("has")]
public sealed class ImmunityToTrinketsComponent : IComponent, IPersistableComponent
{
}

// Component
// Marks a card that is immune against auras
[Game, Sim]
[FlagPrefix("has")]
public sealed class ImmunityToAurasComponent : IComponent, IPersistableComponent
{
}

// Component
// Marks a card that is immune against fire
[Game, Sim]
[FlagPrefix("has")]
public sealed class ImmunityToFireComponent : IComponent, IPersistableComponent
{
}

// Component
// Marks a card that is immune against scrolls
[Game, Sim]
[FlagPrefix("has")]
public sealed class ImmunityToScrollsComponent : IComponent, IPersistableComponent
{
}

// Component
// Marks a card that is immune against poison
[Game, Sim]
[FlagPrefix("has")]
public sealed class ImmunityToPoisonComponent : IComponent, IPersistableComponent
{
}
