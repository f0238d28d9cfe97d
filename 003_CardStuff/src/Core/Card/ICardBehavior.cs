/*
 * Declares the contracts that card behaviors implement. ICardBehavior is the base, with
 * interaction queries, lifecycle hooks and description generation. Other interfaces add optional
 * capabilities, and IWeaponCardBehavior joins equipping, stickiness, tags and upgrades with attack
 * hooks. Most hooks return a sequence of IActionData, handing effects back to the caller as
 * actions. Most also take IGameOrSimEntity and IGameOrSimContext arguments.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using CardStuff.Card;

namespace Core.Card
{
    public interface ICardBehavior
    {
        /// <summary>
        /// Returns the board locations the card can be interacted from, which may depend on the
        /// current weapon and spell.
        /// </summary>
        BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext);
        bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext);
        bool IsOriginRelevantWhenInteracting(IGameOrSimContext context);
        IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
        /// <summary>
        /// Receives the card as an EntityID, not an entity, plus two board locations supplied by
        /// the caller.
        /// </summary>
        IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationBeforeInteraction, IGameOrSimContext context);
        /// <summary>
        /// The only hook here typed to the concrete GameEntity and GameContext, so references held
        /// only as IGameOrSim types cannot call it.
        /// </summary>
        IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context);
        IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
        IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
        IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext);
        IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine);
        IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
        /// <summary>
        /// Receives the reason why removal is being attempted.
        /// </summary>
        IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason);
        IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
        IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);

        CardType CardType { get; }
        InteractionType InteractionType { get; }
        CardGlowType CardGlowType { get; }
        bool ImmuneToBeingRemovedFromBoard { get; }

	    /// <summary>
	    /// Descriptions combine a base English string, static placeholders that depend only on
	    /// quality, and dynamic placeholders from the card, context and language. Placeholders come
	    /// as key-value pairs.
	    /// </summary>
	    string GenerateBaseDescriptionEN(int quality, bool isEthereal);
        IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality);
        IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang);

        IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context);

        IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context);
        /// <summary>
        /// OnCreate returns void, so its effects happen directly instead of being returned as
        /// actions.
        /// </summary>
        void OnCreate(IGameOrSimEntity e, IGameOrSimContext context);
        bool RequiresAttention(IGameOrSimEntity card);
    }

    /// <summary>
    /// Not derived from ICardBehavior; a behavior opts into HP handling by also implementing this
    /// interface.
    /// </summary>
    public interface ICardBehaviorWithHP
    {
        IEnumerable<IActionData> OnHPReducedToZero(IGameOrSimEntity card, HurtType hurtType, IGameOrSimContext context);
    }

    /// <summary>
    /// A float rate per floor and the floor where the card starts appearing.
    /// </summary>
    public interface IDropRate
    {
        float AbsoluteDropRate(int floor);
        int StartsAppearingOnFloor();
    }

    /// <summary>
    /// OnDropRequest returns one IActionData, not a sequence.
    /// </summary>
    public interface IEquipableGearCardBehavior : ICardBehavior
    {
        IActionData OnDropRequest(IGameOrSimEntity card, RequestDropReason reason, IGameOrSimContext context);
        IEnumerable<IActionData> OnBeforeEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
        IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
        IEnumerable<IActionData> OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
        bool IsAutoEquip();
    }

    public interface IFinalCardBehavior
    {
        bool IsFinal { get; }
    }

    /// <summary>
    /// An int sticky value computed from the card and context.
    /// </summary>
    public interface IStickyCardBehavior
    {
        int Sticky(IGameOrSimEntity card, IGameOrSimContext context);
    }
    
    /// <summary>
    /// The tags a card provides and the tags it requires.
    /// </summary>
    public interface ITaggedCardBehavior
    {
        IEnumerable<CardStuff.Utils.CardTag> ProvidesTags();
        IEnumerable<CardStuff.Utils.CardTag> RequiresTags();
    }

    public interface IUpgradeableCardBehavior : ICardBehavior
    {
        int MaxUpgrade { get; }
    }

    /// <summary>
    /// Implementers supply every member of the four composed contracts plus the attack members
    /// below.
    /// </summary>
    public interface IWeaponCardBehavior : ICardBehavior, IEquipableGearCardBehavior, IStickyCardBehavior,
        ITaggedCardBehavior, IUpgradeableCardBehavior
    {
        bool IsSlowAttack { get; }
        bool IsQuickAttack { get; }
        BoardLocation[] CanAttackVia(IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context);
        /// <summary>
        /// Attack hooks, by name: pre, before, per hit with the AttackType, and after all hits with
        /// the target's CardType.
        /// </summary>
        IEnumerable<IActionData> OnPreAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context);
        IEnumerable<IActionData> OnBeforeAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context);
        IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, AttackType attackType);
        IEnumerable<IActionData> OnAfterAttacksHaveHit(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, CardType targetType);
        (int value, AttackType type)? TryGetResolvedAttackValueAndType(IGameOrSimEntity card, IGameOrSimContext context);
        /// <summary>
        /// Gets the attack value after modifiers. The resolve method above may return null instead
        /// of a value.
        /// </summary>
        int AfterAttackModifiersModifier(IGameOrSimEntity card, IGameOrSimContext context, int attackValueWithModifiers);
        
        AttackType GetAttackType();
        ProjectileType GetProjectileType();
        /// <summary>
        /// The same attack given as an int and as a string.
        /// </summary>
        int GetSimpleAttackValue(IGameOrSimEntity card);
        string GetTextualAttackValue(IGameOrSimEntity card);
    }
    
    /// <summary>
    /// None covers cards that offer no interaction.
    /// </summary>
    public enum InteractionType
    {
        Attack,
        Collect,
        Move,
        Cast,
        Activate,
        Talk,
        None
    }

    /// <summary>
    /// Three walking patterns toward the hero, plus None.
    /// </summary>
    public enum MovementType
    {
        WalkOnlyStraightTowardsHero4Neighbor,
        WalkOnlyDiagonalTowardsHero8Neighbor,
        WalkStraightAndDiagonalTowardsHero4Neighbor,
        None
    }
}
