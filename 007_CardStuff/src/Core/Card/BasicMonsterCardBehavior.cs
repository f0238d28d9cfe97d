/*
 * Shared base for monster cards. It turns abstract raw stats into health, attack and defense
 * through difficulty and looping modifiers, and writes them onto the entity in OnCreate. Each hook
 * answers by lazily yielding action data. When the hero interacts, she attacks the monster and
 * loses one stealth charge. On the enemy turn a sleeping monster runs its sleeping hook and tries
 * to sleep. An active monster hits a 4-adjacent hero and then moves along a direction from the
 * static CalculateTelegraphedMove. Removal returns the card to the draw pile, and zero HP destroys
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Service;
using CardStuff.Utils;
using Core.Action;
using Core.Service;
using MoreLinq;
using Pathfinding;

namespace Core.Card
{
    /// <summary>
    /// A basic monster card behavior. Has basic movement and attacks the hero when she is nearby.
    /// </summary>
    public abstract class BasicMonsterCardBehavior : ICardBehavior, IAttackableByHeroCardBehavior, ICardBehaviorWithHP,
        IAIMovingCardBehavior
    {
        /// <summary>
        /// Raw per-subclass stats. Gameplay reads them only through GetBaseHealth, GetBaseAttack
        /// and GetBaseDefense, which apply the modifiers.
        /// </summary>
        protected abstract int BaseBaseHealth { get; }
        protected abstract int BaseBaseAttack { get; }
        protected abstract int BaseBaseDefense { get; }

        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";

        public virtual IEnumerable<(string, object)>
            GenerateStaticDescriptionPlaceholders(int quality, int loopIndex, string lang)
        {
            yield break;
        }

        /// <summary>
        /// Returns null here, not an empty sequence, unlike the iterator hooks around it.
        /// </summary>
        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card,
            IGameOrSimContext context, string lang) =>
            null;

        public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public CardType CardType => CardType.Monster;
        public InteractionType InteractionType => InteractionType.Attack;
        public CardGlowType CardGlowType => CardGlowType.Attack;

        /// <summary>
        /// The default None is stored on the attack value in OnCreate and passed to every
        /// EnemyAttackAction this class yields.
        /// </summary>
        public virtual AttackType CalculateAttackType(IGameOrSimEntity card) => AttackType.None;

        public virtual ProjectileType ProjectileType => ProjectileType.EnemyNormal;
        
        /// <summary>
        /// The default movement takes single 4-neighbor steps along a path to the hero; see
        /// CalculateTelegraphedMove.
        /// </summary>
        public virtual MovementType MovementType => MovementType.WalkOnlyStraightTowardsHero4Neighbor;

        public bool ImmuneToBeingRemovedFromBoard => false;

        /// <summary>
        /// A final attack value, when present, overrides the plain attack value. For example,
        /// attack 3 with final 5 deals 5.
        /// </summary>
        protected int CalculateAttackValue(IGameOrSimEntity card)
        {
            var value = card.attackValue.value;
            if (card.hasFinalAttackValue)
            {
                value = card.finalAttackValue.value;
            }

            return value;
        }

        /// <summary>
        /// The difficulty modifier is applied first, and the looping modifier is then applied to
        /// its result.
        /// </summary>
        public int GetBaseHealth(IGameOrSimContext context) =>
            DifficultyUtils.GetMonsterHealthModifier(BaseBaseHealth, context)
                .Apply(it => LoopingUtils.GetMonsterHealthModifier(it, context));

        public int GetBaseAttack(IGameOrSimContext context) =>
            DifficultyUtils.GetMonsterAttackModifier(BaseBaseAttack, context)
                .Apply(it => LoopingUtils.GetMonsterAttackModifier(it, context));

        /// <summary>
        /// Defense gets only the looping modifier, with no difficulty scaling.
        /// </summary>
        public int GetBaseDefense(IGameOrSimContext context) =>
            LoopingUtils.GetMonsterDefenseModifier(BaseBaseDefense, context);

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        /// <summary>
        /// Attackability depends only on the card and the hero's current weapon. The current spell
        /// is ignored.
        /// </summary>
        public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return CombatService.CanBeAttackedVia(card, currentWeapon, gameOrSimContext);
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return false;
        }

        /// <summary>
        /// These steps run lazily. The dungeon stat update happens only once the consumer
        /// enumerates past the attack and optional stealth actions.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield return new HeroAttackRegularSpeed(hero.iD.value, card.iD.value);

            // Each attack on a monster spends one stealth charge. A stealth component at 0 yields
            // nothing.
            if (hero.hasStealth && hero.stealth.value > 0)
            {
                yield return new ModifyStealthAction(hero.iD.value, -1);
            }
            
            context.UpdateDungeonRunStats(old => old.Update("attackedMonster", 1));
        }

        /// <summary>
        /// The hero and card locations captured before the enemy turn are handed to the slow
        /// attack, so it can refer to where both stood.
        /// </summary>
        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            yield return new HeroAttackSlowSpeed(hero.iD.value, cardID, heroLocationBeforeEnemyTurn,
                cardLocationAtStartOfTurn);
        }

        public virtual IEnumerable<IActionData> OnPostHeroRegularAttack(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }
        
        public virtual IEnumerable<IActionData> OnAfterGettingAttackedByHero(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context) =>
            null;

        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            // Only flipped cards that have an ID and a board location act. Anything else yields
            // nothing.
            if (card.hasID && card.isCardFlipped && card.hasBoardLocation)
            {
                if (card.hasSleeping)
                {
                    foreach (var action in OnSleepingEnemyTurn(hero, card, context))
                    {
                        yield return action;
                    }

                    // The sleeping hook's actions come first, then the sleep attempt, then a
                    // 15-unit delay.
                    yield return new TrySleepAction(card.iD.value);
                    yield return new DelayAction(15);
                }
                else
                {
                    foreach (var action in OnActiveEnemyTurn(hero, card, context))
                    {
                        yield return action;
                    }
                }
            }
        }

        protected virtual IEnumerable<IActionData> OnSleepingEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// The attack comes before the move. An adjacent, targetable hero is hit for the final
        /// attack value if set, and the monster still takes its telegraphed move afterwards.
        /// </summary>
        protected virtual IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            if (card.hasBoardLocation && card.boardLocation.location.Are4Neighbors(hero.boardLocation.location) &&
                CombatService.CanHeroBeTargetedByMonster(hero))
            {
                var damage = CalculateAttackValue(card);
                yield return new EnemyAttackAction(damage, card.iD.value, hero.iD.value, CalculateAttackType(card),
                    ProjectileType);
            }

            foreach (var action in CombatService.MoveAccordingToTelegraphed(card, context))
            {
                yield return action;
            }
        }

        /// <summary>
        /// Returns one step direction toward the hero, or null. It returns null when movement is
        /// None, when the card is unflipped, off-board or sleeping, when the hero can't be
        /// targeted, when the card is already 4-adjacent, or when no usable path exists.
        /// </summary>
        public static BoardDirection? CalculateTelegraphedMove(MovementType movementType, IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (movementType == MovementType.None)
            {
                return null;
            }
            
            if (card.isCardFlipped && card.hasBoardLocation && !card.hasSleeping &&
                CombatService.CanHeroBeTargetedByMonster(hero) &&
                !card.boardLocation.location.Are4Neighbors(hero.boardLocation.location))
            {
                if (movementType == MovementType.WalkOnlyStraightTowardsHero4Neighbor)
                {
                    // path[1] is taken as the next tile, so at least two nodes are needed. The
                    // hero's tile is passed as the path target.
                    var path = PathService.CalculatePath(context, card.boardLocation.location, hero.boardLocation.location, false, true, false, PathPreference.Horizontal, hero.boardLocation.location);
                    if (path != null && path.Length >= 2)
                    {
                        return card.boardLocation.location.GetCardinalDirection(path[1].location);
                    }
                }
                else if (movementType == MovementType.WalkOnlyDiagonalTowardsHero8Neighbor)
                {
                    // A card already 8-adjacent, for example diagonal to the hero, does not move.
                    if (!card.boardLocation.location.Are8Neighbors(hero.boardLocation.location))
                    {
                        // Find shortest diagonal path
                        var path = hero.boardLocation.location.Get8Neighbors().Where(l => !context._GetCardsWithBoardLocation(l).Any()).Select(l => PathService.CalculatePath(context, card.boardLocation.location, l, false, false, true, PathPreference.Horizontal)).Where(p => p != null && p.Length > 1).MinBy(p => p.Length).FirstOrDefault();
                        // This first attempt targets the hero's empty 8-neighbors using
                        // diagonal-only paths and picks the shortest. MinBy followed by
                        // FirstOrDefault gives null when none is reachable.
                        if (path != null)
                        {
                            return card.boardLocation.location.GetDiagonalDirection(path[1].location);
                        }
                        
                        // As a fallback, every empty tile not 8-adjacent to the hero is scored by
                        // the Manhattan distance from the path's end to the hero plus 0.1 per
                        // node. Distance therefore dominates and length only breaks ties. The
                        // appended empty path stands for staying put and scores the card's current
                        // distance. For example, a 4-node path ending 3 away scores 3.4 and beats
                        // staying 4 away, which scores 4.
                        path = BoardUtils.GetAll().Where(l => !l.Are8Neighbors(hero.boardLocation.location))
                            .Where(l => !context._GetCardsWithBoardLocation(l).Any())
                            .Select(l => PathService.CalculatePath(context, card.boardLocation.location, l, false, false, true, PathPreference.Horizontal))
                            .Where(p => p != null).Concat(new[]{new TilePathNode[0]}).MinBy(p =>
                                p.Length == 0
                                    ? p.LastOrDefault()?.location.GetManhattenDistance(hero.boardLocation.location) ??
                                      card.boardLocation.location.GetManhattenDistance(hero.boardLocation.location)
                                    : p.Last().location.GetManhattenDistance(hero.boardLocation.location) +
                                      p.Length * 0.1f).FirstOrDefault();
                        // Length > 1 rejects the empty stay-put candidate, so choosing it returns
                        // null.
                        if (path != null && path.Length > 1)
                        {
                            return card.boardLocation.location.GetDiagonalDirection(path[1].location);
                        }
                    }
                }
                else if (movementType == MovementType.WalkStraightAndDiagonalTowardsHero4Neighbor)
                {
                    if (!card.boardLocation.location.Are4Neighbors(hero.boardLocation.location))
                    {
                        var path = hero.boardLocation.location.Get4Neighbors().Where(l => !context._GetCardsWithBoardLocation(l).Any()).Select(l => PathService.CalculatePath(context, card.boardLocation.location, l, false, true, true, PathPreference.Horizontal)).Where(p => p != null && p.Length > 1).MinBy(p => p.Length).FirstOrDefault();
                        // Here the targets are the hero's empty 4-neighbors, with paths that may
                        // mix straight and diagonal steps, so the first step can be either kind.
                        if (path != null)
                        {
                            return card.boardLocation.location.GetCardinalOrDiagonalDirection(path[1].location);
                        }
                    }
                }
            }

            return null;
        }

        public virtual IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context) => null;

        public virtual IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext gameOrSimContext, bool onMezzanine)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) =>
            null;

        /// <summary>
        /// A retreat plays its sound and animation and waits 20. At end of round, any defense
        /// modifier is dropped. Every reason ends by moving the card to the draw pile.
        /// </summary>
        public virtual IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card,
            IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            if (reason == RemoveFromBoardReason.Retreat)
            {
                yield return new TriggerSoundAction("retreat");
                yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("retreat"));
                yield return new DelayAction(20);
            } else if (reason == RemoveFromBoardReason.EndOfRound && card.hasDefenseValueModifier)
            {
                // This entity mutation happens during enumeration, before the move action is
                // yielded.
                card.RemoveDefenseValueModifier();
            }

            yield return new MoveCardToDrawPileAction(card.iD.value);
        }

        public virtual IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            // The attack modifier is removed when enumeration starts. No actions are yielded.
            if (card.hasAttackValueModifier)
            {
                card.RemoveAttackValueModifier();
            }
            yield break;
        }

        /// <summary>
        /// Base health is computed twice, once for each health argument. Modifiers from the card
        /// data are converted to components after the base stats are set.
        /// </summary>
        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            e.AddHealth(GetBaseHealth(context), GetBaseHealth(context));
            e.AddAttackValue(GetBaseAttack(context), CalculateAttackType(e), false, false);
            e.AddDefenseValue(GetBaseDefense(context));
            e.isEnemy = true;
            CardModifierUtils.ModifiersToComponents(e, e.card.data.Modifiers);
        }

        public virtual IEnumerable<IActionData> OnAfterDestroy(BoardLocation? lastBoardLocation, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Attention is needed only when the channelling counter is exactly 1.
        /// </summary>
        public bool RequiresAttention(IGameOrSimEntity card) => card.hasChannelling && card.channelling.value == 1;

        /// <summary>
        /// Fire damage gives DestroyCardReason.Fire. Every other hurt type gives Hp.
        /// </summary>
        public virtual IEnumerable<IActionData> OnHPReducedToZero(IGameOrSimEntity card, HurtType hurtType, IGameOrSimContext context)
        {
            yield return new DelayAction(30);
            yield return new TriggerSoundAction("enemyDie");
            yield return new DestroyCardAction(card.iD.value, hurtType == HurtType.Fire ? DestroyCardReason.Fire : DestroyCardReason.Hp, true, true, false);
        }
    }
}
