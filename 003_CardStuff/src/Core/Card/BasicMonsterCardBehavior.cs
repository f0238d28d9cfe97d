/*
 * Gives monster cards their shared stats, their combat with the hero, their enemy-turn AI and
 * their lifecycle hooks. Subclasses supply only the three raw stats and override whichever virtual
 * hooks they need. OnCreate turns the raw stats into entity components after applying the
 * difficulty and looping modifiers. Each enemy turn, OnEnemyTurn branches on whether the card is
 * sleeping; an active monster attacks when adjacent and then moves through
 * CombatService.MoveAccordingToTelegraphed. The static CalculateTelegraphedMove picks a single
 * step direction for each movement type. Most hooks return lazy action sequences, so their bodies
 * run only when a caller enumerates them.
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
using Core.Card;
using Core.Service;
using Pathfinding;

namespace Core.Card
{
    using MoreLinq.Extensions;
    /// <summary>
    /// Abstract base for monster cards. Non-virtual members fix the behavior for every subclass,
    /// and virtual members are the hooks a subclass may override.
    /// </summary>
    public abstract class BasicMonsterCardBehavior
        : ICardBehavior,
            IAttackableByHeroCardBehavior,
            ICardBehaviorWithHP,
            IAIMovingCardBehavior
    {
        /// <summary>
        /// Raw health before any modifier. GetBaseHealth applies the difficulty modifier and then
        /// the looping modifier on top of it.
        /// </summary>
        protected abstract int BaseBaseHealth { get; }
        /// <summary>
        /// Raw attack. Like health, it passes through the difficulty modifier first and then the
        /// looping modifier.
        /// </summary>
        protected abstract int BaseBaseAttack { get; }
        /// <summary>
        /// Raw defense. Only the looping modifier applies to it; there is no difficulty step.
        /// </summary>
        protected abstract int BaseBaseDefense { get; }

        #region CardBehavior

        /// <summary>
        /// The default description is an empty string, so a monster that needs text must override
        /// this.
        /// </summary>
        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "";
        }

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(
            int quality
        )
        {
            yield break;
        }

        /// <summary>
        /// Returns null rather than an empty sequence, so any caller that enumerates the result
        /// needs a null check.
        /// </summary>
        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(
            IGameOrSimEntity card,
            IGameOrSimContext context,
            string lang
        )
        {
            return null;
        }

        public virtual IEnumerable<KeywordID> GenerateKeywords(
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }

        #endregion

        #region AttackableByHeroCardBehavior

        public CardType CardType => CardType.Monster;

        public InteractionType InteractionType => InteractionType.Attack;

        public CardGlowType CardGlowType => CardGlowType.Attack;

        /// <summary>
        /// Close range is the default. OnCreate stores this value in the attack component, and
        /// OnActiveEnemyTurn passes it with each attack.
        /// </summary>
        public virtual AttackType CalculateAttackType(IGameOrSimEntity card)
        {
            return AttackType.CloseRange;
        }

        /// <summary>
        /// The projectile type travels with every EnemyAttackAction built in OnActiveEnemyTurn.
        /// </summary>
        public virtual ProjectileType ProjectileType => ProjectileType.Arrow;

        /// <summary>
        /// The default movement uses the first branch of CalculateTelegraphedMove: a single
        /// orthogonal step along a path to the hero.
        /// </summary>
        public virtual MovementType MovementType => Core.Card.MovementType.WalkOnlyStraightTowardsHero4Neighbor;

        public bool ImmuneToBeingRemovedFromBoard => false;

        /// <summary>
        /// When a final attack value is present it replaces the plain value. For example,
        /// attackValue 3 with finalAttackValue 5 yields 5.
        /// </summary>
        protected int CalculateAttackValue(IGameOrSimEntity card)
        {
            var attackValue = card.attackValue.value;
            if (card.hasFinalAttackValue)
                attackValue = card.finalAttackValue.value;
            return attackValue;
        }

        #endregion

        #region AttackableByHeroCardBehavior
        
        /// <summary>
        /// The health modifiers nest: the difficulty modifier is applied to BaseBaseHealth, and the
        /// looping modifier is applied to that result.
        /// </summary>
        public int GetBaseHealth(IGameOrSimContext context)
            => LoopingUtils.GetMonsterHealthModifier(DifficultyUtils.GetMonsterHealthModifier(BaseBaseHealth, context), context);
        public int GetBaseAttack(IGameOrSimContext context)
            => LoopingUtils.GetMonsterAttackModifier(DifficultyUtils.GetMonsterAttackModifier(BaseBaseAttack, context), context);
        public int GetBaseDefense(IGameOrSimContext context)
            => LoopingUtils.GetMonsterDefenseModifier(BaseBaseDefense, context);
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;
        /// <summary>
        /// Asks CombatService which locations allow an attack, given the current weapon. The
        /// current spell is not consulted.
        /// </summary>
        public BoardLocation[] AllowsInteractionVia(
            IGameOrSimEntity card,
            IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext
        )
        {
            return CombatService.CanBeAttackedVia(card, currentWeapon, gameOrSimContext);
        }
        public bool InteractionByTeleport(
            IGameOrSimEntity card,
            IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext
        )
        {
            return false;
        }
        /// <summary>
        /// The actions come out in order: the attack first, then a stealth reduction only when
        /// stealth is present and positive. The dungeon-run stat update sits after the last yield,
        /// so it runs only when the caller enumerates past the final action.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield return new HeroAttackRegularSpeed(hero.iD.value, card.iD.value);

            // Checking hasStealth before reading the value avoids touching a missing component.
            // With stealth at 0 nothing is yielded.
            if (hero.hasStealth && hero.stealth.value > 0)
                yield return new ModifyStealthAction(hero.iD.value, -1);
            
            context.UpdateDungeonRunStats(old => old.Update("attackedMonster", 1));
        }
        public IEnumerable<IActionData> OnSlowInteraction(
            IGameOrSimEntity hero,
            EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn,
            BoardLocation cardLocationAtStartOfTurn,
            IGameOrSimContext context
        )
        {
            // The slow attack carries the hero's location from before the enemy turn and the
            // card's location from the start of the turn, not their current positions.
            yield return new HeroAttackSlowSpeed(hero.iD.value, cardID, heroLocationBeforeEnemyTurn, cardLocationAtStartOfTurn);
        }
        public virtual IEnumerable<IActionData> OnPostHeroRegularAttack(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }
        public virtual IEnumerable<IActionData> OnAfterGettingAttackedByHero(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }

        #endregion
        
        #region AIMovingCardBehavior
        
        /// <summary>
        /// Returns null instead of an empty sequence, so callers must check for null before
        /// iterating.
        /// </summary>
        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(
            GameEntity hero,
            IGameOrSimEntity card,
            GameContext context
        )
        {
            return null;
        }

        public IEnumerable<IActionData> OnEnemyTurn(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            // Only a flipped card that has an ID and a board location acts. Any other card yields
            // an empty sequence.
            if (card.hasID && card.isCardFlipped && card.hasBoardLocation)
            {
                // A sleeping card first yields the subclass sleep hook, then a TrySleepAction and
                // a short delay, whatever the hook produced. It never attacks or moves on this
                // branch.
                if (card.hasSleeping)
                {
                    foreach (var action in OnSleepingEnemyTurn(hero, card, context))
                        yield return action;
                    yield return new TrySleepAction(card.iD.value, -1);
                    yield return new DelayAction(15);
                }
                else
                {
                    foreach (var action in OnActiveEnemyTurn(hero, card, context))
                        yield return action;
                }
            }
        }

        protected virtual IEnumerable<IActionData> OnSleepingEnemyTurn(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }
        
        protected virtual IEnumerable<IActionData> OnActiveEnemyTurn(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            // The card attacks only when it is orthogonally adjacent to the hero and the hero can
            // be targeted. Movement below runs in either case, after any attack.
            if (
                card.hasBoardLocation
                && BoardUtils.Are4Neighbors(card.boardLocation.location, hero.boardLocation.location)
                && CombatService.CanHeroBeTargetedByMonster(hero)
            )
            {
                var attackValue = CalculateAttackValue(card);
                yield return new EnemyAttackAction(
                    attackValue,
                    card.iD.value,
                    hero.iD.value,
                    CalculateAttackType(card),
                    ProjectileType
                );
            }

            // Movement is yielded after the attack, so an adjacent monster strikes before it takes
            // its telegraphed step.
            foreach (var action in CombatService.MoveAccordingToTelegraphed(card, context))
                yield return action;
        }

        /// <summary>
        /// Returns the direction of one step, or null when the card should not move. A move needs
        /// all of these: the card is flipped, placed and awake, the hero is targetable, and the
        /// card is not already orthogonally adjacent to the hero.
        /// </summary>
        public static BoardDirection? CalculateTelegraphedMove(
            MovementType movementType,
            IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            if (movementType == MovementType.None)
                return null;

            if (card.isCardFlipped && card.hasBoardLocation
                    && !card.hasSleeping
                    && CombatService.CanHeroBeTargetedByMonster(hero)
                    && !BoardUtils.Are4Neighbors(card.boardLocation.location, hero.boardLocation.location)
            )
            {
                if (movementType == MovementType.WalkOnlyStraightTowardsHero4Neighbor)
                {
                    // Paths start at the card's own tile, so path[0] is the start and path[1] is
                    // the first step. That is why a path needs at least two nodes before a
                    // direction exists.
                    var path = context.CalculatePath(
                        card.boardLocation.location, hero.boardLocation.location,
                        false, true, false, PathPreference.PreferVisuallyShortest, hero.boardLocation.location
                    );
                    if (path != null && path.Length >= 2)
                        return BoardUtils.GetCardinalDirection(
                            card.boardLocation.location, path[1].location
                        );
                }
                else if (movementType == MovementType.WalkOnlyDiagonalTowardsHero8Neighbor)
                {
                    // A diagonal walker that is already within the hero's eight surrounding tiles
                    // stays where it is.
                    if (!BoardUtils.Are8Neighbors(card.boardLocation.location, hero.boardLocation.location))
                    {
                        // First attempt: aim at the empty tiles around the hero and keep only
                        // reachable paths with at least one step. MoreLinq's MinBy returns every
                        // path tied for the shortest length, FirstOrDefault takes the first of
                        // them, or null when there is none.
                        var path = BoardUtils.Get8Neighbors(hero.boardLocation.location)
                            .Where(l => !context._GetCardsWithBoardLocation(l).Any())
                            .Select(l => context.CalculatePath(
                                card.boardLocation.location, l,
                                false, false, true, PathPreference.PreferVisuallyShortest
                            ))
                            .Where(p => p != null && p.Length > 1)
                            .MinBy(p => p.Length)
                            .FirstOrDefault();
                        if (path != null)
                            return BoardUtils.GetDiagonalDirection(
                                card.boardLocation.location, path[1].location
                            );
                        
                        // Fallback: aim at empty tiles that are not around the hero. Each path is
                        // scored as the Manhattan distance from its end to the hero plus 0.1 per
                        // node. The appended empty path stands for staying put and is scored from
                        // the card's own tile. Example: staying at distance 4 scores 4.0, while a
                        // 3-node path ending at distance 2 scores 2.3 and wins.
                        path = BoardUtils.GetAll()
                            .Where(l => !BoardUtils.Are8Neighbors(l, hero.boardLocation.location))
                            .Where(l => !context._GetCardsWithBoardLocation(l).Any())
                            .Select(l => context.CalculatePath(
                                card.boardLocation.location, l,
                                false, false, true, PathPreference.PreferVisuallyShortest
                            ))
                            .Where(p => p != null).Concat(new TilePathNode[][] {  new TilePathNode[]{ } })
                            .MinBy(p => BoardUtils.GetManhattenDistance(
                                p.Length == 0 ? card.boardLocation.location : p.Last().location,
                                hero.boardLocation.location
                            ) + p.Length * 0.1f)
                            .FirstOrDefault();
                        // If the empty path wins, or the best path has only its start node, the
                        // result is no move.
                        if (path != null && path.Length > 1)
                            return BoardUtils.GetDiagonalDirection(
                                card.boardLocation.location, path[1].location
                            );
                    }
                }
                else if (movementType == MovementType.WalkStraightAndDiagonalTowardsHero4Neighbor)
                {
                    // This branch targets the empty tiles orthogonally adjacent to the hero. The
                    // path allows both straight and diagonal steps, and the returned direction may
                    // be cardinal or diagonal.
                    if (!BoardUtils.Are4Neighbors(card.boardLocation.location, hero.boardLocation.location))
                    {
                        var path = BoardUtils.Get4Neighbors(hero.boardLocation.location)
                            .Where(l => !context._GetCardsWithBoardLocation(l).Any())
                            .Select(l => context.CalculatePath(
                                card.boardLocation.location, l,
                                false, true, true, PathPreference.PreferVisuallyShortest
                            ))
                            .Where(p => p != null && p.Length > 1)
                            .MinBy(p => p.Length)
                            .FirstOrDefault();
                        if (path != null)
                            return BoardUtils.GetCardinalOrDiagonalDirection(
                                card.boardLocation.location, path[1].location
                            );
                    }
                }
            }

            // Reached when the movement type is None, a precondition fails, or no usable path was
            // found.
            return null;
        }
        #endregion

        public virtual IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            // Returns null rather than an empty sequence, so callers must check for null before
            // iterating.
            return null;
        }

        public virtual IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomInPile(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext gameOrSimContext,
            bool onMezzanine
        )
        {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            // Also returns null instead of an empty sequence.
            return null;
        }

        /// <summary>
        /// A retreat adds a sound, an animation and a delay first. Every reason, retreat or not,
        /// ends with the card moving to the draw pile.
        /// </summary>
        public virtual IEnumerable<IActionData> OnTryToRemoveFromBoard(
            IGameOrSimEntity card,
            IGameOrSimContext context,
            RemoveFromBoardReason reason
        )
        {
            if (reason == RemoveFromBoardReason.Retreat)
            {
                yield return new TriggerSoundAction("retreat");
                yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("retreat"));
                yield return new DelayAction(20);
            }
            yield return new MoveCardToDrawPileAction(card.iD.value, true, 20);
        }

        public virtual IEnumerable<IActionData> OnAfterFlip(
            IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnAfterMovedToPile(
            IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context
        )
        {
            // Removing the modifier components resets attack and defense to their base values for
            // the card's next appearance. Because this is an iterator, the removal happens only
            // when the sequence is enumerated.
            if (card.hasDefenseValueModifier)
                card.RemoveDefenseValueModifier();
            if (card.hasAttackValueModifier)
                card.RemoveAttackValueModifier();

            yield break;
        }

        /// <summary>
        /// The base stats are computed on each call, so the current difficulty and looping state
        /// are read at creation time. Health passes the same computed value for both of its
        /// arguments.
        /// </summary>
        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            e.AddHealth(GetBaseHealth(context), GetBaseHealth(context));
            e.AddAttackValue(GetBaseAttack(context), CalculateAttackType(e), false, false);
            e.AddDefenseValue(GetBaseDefense(context));

            e.isEnemy = true;
            // The card data's modifiers become components last, after the base stats and the enemy
            // flag have been set.
            CardModifierUtils.ModifiersToComponents(e, e.card.data.Modifiers);
        }

        public virtual IEnumerable<IActionData> OnAfterDestroy(
            BoardLocation? lastBoardLocation,
            IGameOrSimContext context
        )
        {
            yield break;
        }

        public bool RequiresAttention(IGameOrSimEntity card)
        {
            // True only while channelling is present and exactly 1. Any other value, or no
            // channelling component at all, gives false.
            return card.hasChannelling && card.channelling.value == 1;
        }

        public virtual IEnumerable<IActionData> OnHPReducedToZero(
            IGameOrSimEntity card,
            HurtType hurtType,
            IGameOrSimContext context
        )
        {
            // A delay and a death sound come before destruction, so the destroy step waits for
            // them in the action sequence.
            yield return new DelayAction(30);
            yield return new TriggerSoundAction("enemyDie");
            // Fire damage destroys the card as Fire; every other hurt type counts as Other.
            yield return new DestroyCardAction(
                card.iD.value,
                hurtType == HurtType.Fire ? DestroyCardReason.Fire : DestroyCardReason.Other,
                true,
                true,
                false
            );
        }
    }
}
