/*
 * Contract for weapon cards: which locations an attack may come from, hooks at each stage of an
 * attack, and how the attack value and type are resolved. Besides its own members it pulls in
 * equipping, sticky, tag and upgrade behaviour.
 */
using System.Collections.Generic;
using Action;
using Core.Card;
using Core.Action;
using Base.Board;
using Base.Card;

namespace Core.Card
{
    /// <summary>
    /// ICardBehavior also arrives via IEquipableGearCardBehavior and IUpgradeableCardBehavior; C#
    /// merges these, so implementers supply its members once.
    /// </summary>
    public interface IWeaponCardBehavior : ICardBehavior, IEquipableGearCardBehavior, IStickyCardBehavior,
        ITaggedCardBehavior, IUpgradeableCardBehavior
    {
        bool IsSlowAttack { get; }
        bool IsQuickAttack { get; }

        BoardLocation[] CanAttackVia(IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context);

        IEnumerable<IActionData> OnPreAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context);

        IEnumerable<IActionData> OnBeforeAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context);

        IEnumerable<IActionData> OnPreAttackHits(IGameOrSimEntity hero,
            IGameOrSimEntity weapon,
            IGameOrSimEntity target,
            IGameOrSimContext context,
            AttackType attackType);

        IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target,
            IGameOrSimContext context, AttackType attackType);

        /// <summary>
        /// The last known target location is nullable, so implementations must handle null.
        /// </summary>
        IEnumerable<IActionData> OnPostAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon,
            IGameOrSimEntity target, IGameOrSimContext context,
            AttackType attackType,
            BoardLocation? lastKnownTargetBoardLocation);

        /// <summary>
        /// Receives the initial target as an EntityID plus its CardType rather than as an entity.
        /// </summary>
        IEnumerable<IActionData> OnAfterAttacksHaveHit(IGameOrSimEntity hero, IGameOrSimEntity weapon,
            EntityID initialTargetID, IGameOrSimContext context,
            CardType targetType);

        IEnumerable<IActionData> OnAfterAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimContext context,
            CardType targetType);

        /// <summary>
        /// May return null, unlike GetSimpleAttackValue, whose int return always has a value.
        /// </summary>
        int? TryGetResolvedAttackValue(IGameOrSimEntity card, IGameOrSimContext context);

        AttackType GetResolvedAttackType(IGameOrSimEntity card, IGameOrSimContext context);

        /// <summary>
        /// Takes the attack value after other modifiers and returns the adjusted value.
        /// </summary>
        int AfterAttackModifiersModifier(IGameOrSimEntity card,
            IGameOrSimContext context, int attackValueWithModifiers);

        AttackType GetSimpleAttackType();

        ProjectileType GetProjectileType();

        int GetSimpleAttackValue(IGameOrSimEntity card);
        string GetTextualAttackValue(IGameOrSimEntity card);
    }
}
