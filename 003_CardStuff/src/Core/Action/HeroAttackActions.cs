/*
 * Builds hero and enemy attacks as actions whose Act methods yield further action data in order.
 * HeroAttackRegularSpeed checks the weapon and target, runs the weapon's hooks, and then resolves
 * the hit at once, either through a melee visual or through a ranged visual that later creates
 * HeroProjectileAttackAction. For a slow weapon it only plays a wind-up and leaves the hero's
 * attacking-with-weapon component in place. HeroAttackSlowSpeed later reads and clears that
 * component, and it lands the hit only if hero and target are still where they were. The
 * placeholder classes yield nothing, and EnemyAttackAction animates an enemy strike and then hurts
 * its target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using Core.Action;
using Core.Card;
using Core.Service;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;

namespace Core.Action
{
    /// <summary>
    /// Resolves a ranged hit from the hero's top weapon on one target. While piercing buffs exist,
    /// it keeps hitting cards further along the same cardinal direction.
    /// </summary>
    public class HeroProjectileAttackAction : SimpleAction
    {
        /// <summary>
        /// Only IDs are stored, and the entities are looked up in Act, so the action works on the
        /// board as it is when it runs.
        /// </summary>
        private readonly EntityID heroID;
        private readonly EntityID targetID;

        public HeroProjectileAttackAction(EntityID heroID, EntityID targetID)
        {
            this.heroID = heroID;
            this.targetID = targetID;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // Both lookups use the null-forgiving operator, so the hero and the target must still
            // exist when this runs.
            var hero = context.GameOrSimContext._GetEntityWithID(this.heroID)!;
            var target = context.GameOrSimContext._GetEntityWithID(this.targetID)!;

            
            // Fallbacks used when an entity is off the board or has no card: hero at (0, 0),
            // target at (0, 1), target type Monster.
            var heroLocation = BoardLocation.Create(0, 0);
            var targetBoardLocation = BoardLocation.Create(0, 1);
            var targetType = CardType.Monster;

            if (hero.hasBoardLocation)
            {
                heroLocation = hero.boardLocation.location;
            }
            
            if (target.hasBoardLocation)
            {
                targetBoardLocation = target.boardLocation.location;
            }

            // The type is read before any hit resolves, so OnAfterAttacksHaveHit gets the type the
            // target had before the attack, even if a hit destroys or changes it.
            if (target.hasCard)
            {
                targetType = CardUtils.GetCardType(target.card.data);
            }

            // The direction comes from the pre-hit locations. It is reused for every animation
            // rotation and for each step of the piercing walk.
            var direction = BoardUtils.GetCardinalDirection(heroLocation, targetBoardLocation);
            // The top hero weapon must exist and its behaviour must implement IWeaponCardBehavior;
            // both are dereferenced with the null-forgiving operator.
            var weapon = CombatService.GetTopHeroWeapon(context.GameOrSimContext);
            var behavior = CardRepository.GenerateCardBehaviorFromData(weapon!.card.data);
            var wcb = behavior as IWeaponCardBehavior;
            var attackType = wcb!.GetAttackType();

            // If the top weapon is not ranged when this runs, nothing is yielded at all: no
            // projectile, no hits and no after-hit hook.
            if (attackType != AttackType.Ranged)
            {
                yield break;
            }
            
            yield return new SpawnProjectileAction(wcb.GetProjectileType(), hero, target);
            
            if (target.hasBoardLocation)
            {
                // The animation goes to the entity returned for the target's board location, not
                // to the target ID directly.
                EntityID hitEntityTypeForAnimation = context.GameOrSimContext._GetBoardLocationEntity(target.boardLocation.location)!.iD.value;
                yield return new TriggerAnimationAction(hitEntityTypeForAnimation, new AnimationTrigger("rangedAttack", new Dictionary<string, object>()
                {
                    {"direction", direction.ToRotation()}
                }));
            }
            
            // Hit effects on the primary target run before any piercing follow-ups.
            foreach (var actionData in wcb.OnAttackHits(hero, weapon, target, context.GameOrSimContext, attackType))
            {
                yield return actionData;
            }
            
            // Each piercing buff's source card stays activated for the whole walk and is
            // deactivated after it.
            if (context.GameOrSimContext.FilterBuffs<PiercingBuff>().Any())
            {
                foreach (var buff in context.GameOrSimContext.FilterBuffs<PiercingBuff>())
                {
                    yield return new ActivateCardAction(buff.Source);
                }
                
                // Hits may have moved the target, so the walk starts from its current cell. If it
                // no longer has a board location, the pre-hit location is kept.
                if (target.hasBoardLocation)
                {
                    targetBoardLocation = target.boardLocation.location;
                }

                var locationIterator = targetBoardLocation;

                var previousTargetLocation = targetBoardLocation;
                
                // Starting from the target's cell, each pass checks the next cell in the
                // direction. Empty cells are stepped over. The walk ends at the first cell that
                // fails BoardUtils.IsValid, or at the first occupied cell whose first card lacks
                // health, is not flipped or has no board location.
                while (true)
                {
                    var toLocation = locationIterator + direction;
                    
                    if (!BoardUtils.IsValid(toLocation))
                    {
                        break;
                    }

                    // Only the first card found in a cell is considered as the next target.
                    var successors = context.GameOrSimContext._GetCardsWithBoardLocation(toLocation).ToList();

                    if (successors.Any())
                    {
                        var successorTarget = successors.First();

                        if (!successorTarget.hasHealth || !successorTarget.isCardFlipped ||
                            !successorTarget.hasBoardLocation)
                        {
                            break;
                        }

                        // The projectile flies from the previous hit's location, so over empty
                        // cells the chain hops straight from one target to the next.
                        yield return new SpawnProjectileAction(wcb.GetProjectileType(),
                            previousTargetLocation.CalculateBoardPositionScreen(),
                            successorTarget.boardLocation.location.CalculateBoardPositionScreen());
                        
                        if (successorTarget.hasBoardLocation)
                        {
                            EntityID hitEntityTypeForAnimation = context.GameOrSimContext._GetBoardLocationEntity(successorTarget.boardLocation.location)!.iD.value;
                            yield return new TriggerAnimationAction(hitEntityTypeForAnimation, new AnimationTrigger("rangedAttack", new Dictionary<string, object>()
                            {
                                {"direction", direction.ToRotation()}
                            }));
                        }
                        
                        // Each pierced card gets the same OnAttackHits as the primary target, with
                        // the same hero, weapon and attack type.
                        foreach (var actionData in wcb.OnAttackHits(hero, weapon, successorTarget, context.GameOrSimContext, attackType))
                        {
                            yield return actionData;
                        }

                        // Hit effects may move the successor, so the walk resumes from its current
                        // cell. If it lost its board location, the walk continues from the cell it
                        // was found in.
                        if (successorTarget.hasBoardLocation)
                        {
                            previousTargetLocation = successorTarget.boardLocation.location;
                            toLocation = successorTarget.boardLocation.location;
                        }
                    }
                    
                    locationIterator = toLocation;
                }
                
                // The buffs are filtered again here, so deactivation covers the piercing buffs
                // present after the walk.
                foreach (var buff in context.GameOrSimContext.FilterBuffs<PiercingBuff>())
                {
                    yield return new DeactivateCardAction(buff.Source);
                }
            }
            
            // Runs once, with the original target and its pre-hit type, after the primary hit and
            // every piercing hit.
            foreach (var actionData in wcb.OnAfterAttacksHaveHit(hero, weapon, target, context.GameOrSimContext, targetType))
            {
                yield return actionData;
            }
        }
    }
    
    /// <summary>
    /// Starts a hero attack. Fast weapons are resolved here in full. Slow weapons are only wound up
    /// here, and HeroAttackSlowSpeed finishes them.
    /// </summary>
    public class HeroAttackRegularSpeed : SimpleAction
    {
        private readonly EntityID heroID;
        public readonly EntityID targetID;

        public HeroAttackRegularSpeed(EntityID heroID, EntityID targetID)
        {
            this.heroID = heroID;
            this.targetID = targetID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var hero = context.GameOrSimContext._GetEntityWithID(this.heroID)!;
            // The target may be missing, so it is null-checked everywhere below.
            var target = context.GameOrSimContext._GetEntityWithID(this.targetID);

            // The flag is set before any checks, so the target counts as attacked even on an
            // unarmed attack or a miss.
            if (target != null)
            {
                target.hasBeenAttackedThisTurn = true;
            }
            
            var weapon = CombatService.GetTopHeroWeapon(context.GameOrSimContext);
            // With no weapon, the hero moves next to a valid target and plays a visual with a
            // no-op effect, so nothing is hit. No weapon component is added and
            // hasAttackedThisTurn is not set.
            if (weapon == null)
            {
                if (target is { hasCard: true, hasBoardLocation: true })
                {
                    yield return CombatService.MoveHeroNextToActions(hero, target);
                    yield return new VisualHeroMeleeAttackAction(heroID, targetID, NoopAction.Instance, true, VisualHeroMeleeAttackAction.Type.PreOnly);
                    yield return new BeforeHeroAttackPlaceholderAction(targetID);
                    yield return new VisualHeroMeleeAttackAction(heroID, targetID, NoopAction.Instance, true, VisualHeroMeleeAttackAction.Type.Main);
                }
                
                yield break;
            }

            var targetType = CardType.Monster;
            if (target != null && target.hasCard)
            {
                targetType = CardUtils.GetCardType(target.card.data);
            }

            // The recorded weapon ID is removed later in this method for fast attacks or an
            // invalid target. For slow attacks it is left for HeroAttackSlowSpeed to read and
            // remove.
            hero.AddAttackingWithWeapon(weapon.iD.value);

            var behavior = CardRepository.GenerateCardBehaviorFromData(weapon.card.data);
            var wcb = behavior as IWeaponCardBehavior;
            // OnPreAttack runs even when the target turns out to be invalid below.
            foreach (var actionData in wcb!.OnPreAttack(hero, weapon, target, context.GameOrSimContext))
            {
                yield return actionData;
            }

            if (target is { hasCard: true, hasBoardLocation: true })
            {
                // The weapon is activated only on this branch. The DeactivateCardAction below, or
                // the one in HeroAttackSlowSpeed, balances it.
                yield return new ActivateCardAction(weapon.iD.value, true);
                var attackType = wcb.GetAttackType();

                if (attackType != AttackType.Ranged)
                {
                    // Only melee weapons get the pre-swing visual, and it plays before
                    // OnBeforeAttack. Ranged weapons go straight to the hook.
                    yield return new VisualHeroMeleeAttackAction(heroID, targetID, NoopAction.Instance, true, VisualHeroMeleeAttackAction.Type.PreOnly);
                }
                
                foreach (var actionData in wcb.OnBeforeAttack(hero, weapon, target, context.GameOrSimContext))
                {
                    yield return actionData;
                }
                
                // The weapon ID is read from the hero's component when the iterator resumes here,
                // not from the local weapon variable.
                yield return new BeforeHeroAttackPlaceholderAction(targetID, hero.attackingWithWeapon.withWeapon);

                // Slow weapons skip the hit entirely here: they play an animation, wait 20 ticks
                // and keep the weapon recorded and activated.
                if (!wcb.IsSlowAttack)
                {
                    // Earlier yielded actions may have changed the board. The weapon must still
                    // exist and sit in HeroGearWeapon, the target must still have a card and board
                    // location, and the hero must not be sleeping. Otherwise a miss visual plays.
                    var weaponStillExists = context.GameOrSimContext._GetEntityWithID(hero.attackingWithWeapon.withWeapon);
                    
                    if (target is { hasCard: true, hasBoardLocation: true } && weaponStillExists != null && weaponStillExists.hasCardArea && weaponStillExists.cardArea.Area == CardArea.HeroGearWeapon && !hero.hasSleeping)
                    {
                        if (attackType == AttackType.Ranged)
                        {
                            // The visual receives a factory rather than an action, so
                            // HeroProjectileAttackAction is built, and reads the board, only when
                            // the visual invokes it.
                            yield return new VisualHeroRangedAttackAction(heroID, targetID, delegate { return new HeroProjectileAttackAction(heroID, targetID); });
                        }
                        else
                        {
                            // Hit effects and after-hit effects are packed into one sequence, hits
                            // first, and handed to the melee visual to run as its effect.
                            SequenceAction onAttackHitsSequenceAction = new SequenceAction(wcb.OnAttackHits(hero, weapon, target, context.GameOrSimContext, attackType));
                            SequenceAction onAfterAttacksHaveHit = new SequenceAction(wcb.OnAfterAttacksHaveHit(hero, weapon, target, context.GameOrSimContext, targetType));
                            
                            
                            yield return new VisualHeroMeleeAttackAction(heroID, targetID, new SequenceAction(onAttackHitsSequenceAction, onAfterAttacksHaveHit), false, VisualHeroMeleeAttackAction.Type.Main);
                        }
                        
                        // The target reacts only if its card behaviour implements
                        // IAttackableByHeroCardBehavior. It runs after the attack visual has been
                        // yielded.
                        if (target.hasCard)
                        {
                            var targetBehavior = (CardRepository.GenerateCardBehaviorFromData(target.card.data) as IAttackableByHeroCardBehavior);
                            if (targetBehavior != null)
                            {
                                foreach (var data in targetBehavior.OnAfterGettingAttackedByHero(hero, target,
                                    context.GameOrSimContext))
                                {
                                    yield return data;
                                }
                            }
                        }

                        // Set only when the attack actually resolves, not on a miss.
                        hero.hasAttackedThisTurn = true;
                    }
                    else
                    {
                        yield return new VisualHeroMeleeAttackAction(heroID, targetID, NoopAction.Instance, false, VisualHeroMeleeAttackAction.Type.MissPost);
                    }

                    // Reached on both hit and miss, so the weapon activated above is always
                    // deactivated for fast attacks.
                    if (weapon != null && weapon.hasID)
                    {
                        yield return new DeactivateCardAction(weapon.iD.value);
                    }
                    hero.RemoveAttackingWithWeapon();
                }
                else
                {
                    // No deactivation or component removal happens here; HeroAttackSlowSpeed does
                    // both later.
                    yield return new TriggerAnimationAction(hero.iD.value, new AnimationTrigger("slowAttack"));
                    yield return new DelayAction(numTicks: 20);
                }
            }
            else
            {
                // The weapon was never activated on this path, so only the recorded weapon ID is
                // cleared.
                hero.RemoveAttackingWithWeapon();
            }
        }
    }
    
    /// <summary>
    /// Finishes a slow hero attack using the weapon ID that HeroAttackRegularSpeed left on the
    /// hero.
    /// </summary>
    public class HeroAttackSlowSpeed : SimpleAction
    {
        private readonly EntityID heroID;
        private readonly EntityID targetID;

        /// <summary>
        /// Snapshots taken when the attack was queued. If the target started the turn at one cell
        /// and has since moved to another, the attack misses.
        /// </summary>
        private readonly BoardLocation heroLocationBeforeEnemyTurn;
        private readonly BoardLocation targetLocationAtStartOfTurn;

        public HeroAttackSlowSpeed(EntityID heroID, EntityID targetID, BoardLocation heroLocationBeforeEnemyTurn,
            BoardLocation targetLocationAtStartOfTurn)
        {
            this.heroID = heroID;
            this.targetID = targetID;
            this.heroLocationBeforeEnemyTurn = heroLocationBeforeEnemyTurn;
            this.targetLocationAtStartOfTurn = targetLocationAtStartOfTurn;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var hero = context.GameOrSimContext._GetEntityWithID(this.heroID)!;
            var target = context.GameOrSimContext._GetEntityWithID(this.targetID);

            // No recorded weapon means there is no pending slow attack, so nothing happens.
            if (!hero.hasAttackingWithWeapon)
            {
                yield break;
            }
            
            var weaponToAttackWith = context.GameOrSimContext._GetEntityWithID(hero.attackingWithWeapon.withWeapon);

            // The record is cleared before any check, so a pending slow attack is used up exactly
            // once, whether it hits or misses.
            hero.RemoveAttackingWithWeapon();

            if (weaponToAttackWith == null)
            {
                yield break;
            }

            // The type is taken before the hit, for OnAfterAttacksHaveHit, as in the regular-speed
            // action.
            var targetType = CardType.Monster;
            if (target != null && target.hasCard)
            {
                targetType = CardUtils.GetCardType(target.card.data);
            }
            
            // The hit lands only if the weapon is still in HeroGearWeapon, the target and hero are
            // both on their snapshotted cells, and the hero is not sleeping.
            if (weaponToAttackWith.hasCardArea && weaponToAttackWith.cardArea.Area == CardArea.HeroGearWeapon &&
                target != null && target.hasBoardLocation && target.boardLocation.location == targetLocationAtStartOfTurn &&
                hero.hasBoardLocation && hero.boardLocation.location == heroLocationBeforeEnemyTurn && !hero.hasSleeping)
            {
                var behavior = (CardRepository.GenerateCardBehaviorFromData(weaponToAttackWith.card.data) as IWeaponCardBehavior);

                var attackType = behavior!.GetAttackType();
                
                if (attackType == AttackType.Ranged)
                {
                    yield return new VisualHeroRangedAttackAction(heroID, targetID, () =>
                    {
                        return new HeroProjectileAttackAction(heroID, targetID);
                    });
                }
                else
                {
                    SequenceAction onAttackHitsSequenceAction = new SequenceAction(behavior.OnAttackHits(hero, weaponToAttackWith, target, context.GameOrSimContext, attackType));
                    SequenceAction onAfterAttacksHaveHit = new SequenceAction(behavior.OnAfterAttacksHaveHit(hero, weaponToAttackWith, target, context.GameOrSimContext, targetType));
                    yield return new VisualHeroMeleeAttackAction(heroID, targetID, new SequenceAction(onAttackHitsSequenceAction, onAfterAttacksHaveHit), false, VisualHeroMeleeAttackAction.Type.Main);
                }
                
                if (target != null && target.hasCard)
                {
                    // Only targets whose behaviour is a BasicMonsterCardBehavior get the
                    // after-attack reaction here.
                    var targetBehavior = (CardRepository.GenerateCardBehaviorFromData(target.card.data) as BasicMonsterCardBehavior);
                    
                    if (targetBehavior != null)
                    {
                        foreach (var data in targetBehavior.OnAfterGettingAttackedByHero(hero, target, context.GameOrSimContext))
                        {
                            yield return data;
                        }
                    }
                }

                hero.hasAttackedThisTurn = true;
            }
            else
            {
                yield return new VisualHeroMeleeAttackAction(heroID, targetID, NoopAction.Instance, false, VisualHeroMeleeAttackAction.Type.MissPost);
            }
            
            // Deactivates the weapon that HeroAttackRegularSpeed activated before the slow
            // wind-up, on both hit and miss.
            if (weaponToAttackWith != null && weaponToAttackWith.hasID)
            {
                yield return new DeactivateCardAction(weaponToAttackWith.iD.value);
            }
        }
    }

    /// <summary>
    /// Act yields nothing, so running this placeholder changes no state. EnemyAttackAction yields
    /// it between the wind-up and the strike.
    /// </summary>
    public class BeforeEnemyAttackPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    /// <summary>
    /// Yields nothing when run and carries no data.
    /// </summary>
    public class AtoneSinPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    public class BeforeActivateContraptionPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// The only content is the contraption's ID; Act yields nothing.
        /// </summary>
        public readonly EntityID contraptionID;

        public BeforeActivateContraptionPlaceholderAction(EntityID contraptionID)
        {
            this.contraptionID = contraptionID;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    public class AfterLoseHPPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// These fields record who lost HP, how much and of which hurt type. Running the action
        /// does nothing with them.
        /// </summary>
        public readonly EntityID EntityID;
        public readonly int Amount;
        public readonly HurtType HurtType;

        public AfterLoseHPPlaceholderAction(EntityID entityID, int amount, HurtType hurtType)
        {
            EntityID = entityID;
            Amount = amount;
            HurtType = hurtType;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    public class AfterTeleportPlaceholderAction : SimpleAction
    {
        public readonly EntityID EntityID;
        /// <summary>
        /// Filled from the constructor's previousBoardLocation argument.
        /// </summary>
        public readonly BoardLocation locationBeforeTeleport;

        public AfterTeleportPlaceholderAction(EntityID entityID, BoardLocation previousBoardLocation)
        {
            EntityID = entityID;
            locationBeforeTeleport = previousBoardLocation;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    public class AfterSwapPlacePlaceholderAction : SimpleAction
    {
        public readonly EntityID EntityID;

        public AfterSwapPlacePlaceholderAction(EntityID entityID)
        {
            EntityID = entityID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    public class AfterCardDestroyedPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// Nullable, so a card destroyed without a board location can still be reported.
        /// </summary>
        public readonly BoardLocation? LastBoardLocation;
        public readonly CardType cardType;
        public readonly DestroyCardReason reason;

        public AfterCardDestroyedPlaceholderAction(BoardLocation? lastBoardLocation, CardType cardType, DestroyCardReason reason)
        {
            LastBoardLocation = lastBoardLocation;
            this.cardType = cardType;
            this.reason = reason;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    public class AfterCardDrawnPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// Records where a drawn card went, which card it was and which pile it came from. Act
        /// itself yields nothing.
        /// </summary>
        public readonly BoardLocation boardLocation;
        public readonly EntityID cardID;
        public readonly CardArea fromPile;

        public AfterCardDrawnPlaceholderAction(BoardLocation boardLocation, EntityID cardID, CardArea fromPile)
        {
            this.boardLocation = boardLocation;
            this.cardID = cardID;
            this.fromPile = fromPile;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    public class BeforeCardDropPlaceholderAction : SimpleAction
    {
        public readonly EntityID cardID;
        /// <summary>
        /// Records the card about to drop and the reason; running the action has no effect.
        /// </summary>
        public readonly RequestDropReason reason;

        public BeforeCardDropPlaceholderAction(EntityID cardID, RequestDropReason reason)
        {
            this.cardID = cardID;
            this.reason = reason;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class OverkillMonsterPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// Holds an entity and an amount; the action yields nothing when run.
        /// </summary>
        public readonly EntityID EntityID;
        public readonly int Amount;

        public OverkillMonsterPlaceholderAction(EntityID entityID, int amount)
        {
            this.EntityID = entityID;
            this.Amount = amount;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class OverhealPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// Same shape as the overkill placeholder: an entity ID and an amount, with an empty Act.
        /// </summary>
        public readonly EntityID EntityID;
        public readonly int Amount;

        public OverhealPlaceholderAction(EntityID entityID, int amount)
        {
            this.EntityID = entityID;
            this.Amount = amount;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class SuccessfulExertPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// Only the exert value is stored; Act yields nothing.
        /// </summary>
        public readonly int Exert;

        public SuccessfulExertPlaceholderAction(int exert)
        {
            this.Exert = exert;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class FailedExertPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// Mirrors SuccessfulExertPlaceholderAction with the same single value and empty Act.
        /// </summary>
        public readonly int Exert;

        public FailedExertPlaceholderAction(int exert)
        {
            this.Exert = exert;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    /// <summary>
    /// Has no fields and yields nothing.
    /// </summary>
    public class StartTurnPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    /// <summary>
    /// Has no fields and yields nothing.
    /// </summary>
    public class ExitStealthPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    /// <summary>
    /// In a GameContext this animates a wind-up, a lunge, damage and a return. In any other context
    /// only the damage step runs.
    /// </summary>
    public class EnemyAttackAction : SimpleAction
    {
        public readonly EntityID enemyID;
        private readonly EntityID targetID;
        public readonly int attackValue;
        private readonly AttackType attackType;
        /// <summary>
        /// Required for non-close-range attacks in a GameContext, where it is dereferenced with
        /// .Value.
        /// </summary>
        private readonly ProjectileType? projectileType;

        public EnemyAttackAction(int attackValue, EntityID enemyID, EntityID targetID, AttackType attackType, ProjectileType? projectileType = null)
        {
            this.attackValue = attackValue;
            this.enemyID = enemyID;
            this.targetID = targetID;
            this.attackType = attackType;
            this.projectileType = projectileType;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // Both states stay null outside a GameContext and are only used inside GameContext
            // branches.
            MoveState? targetState = null;
            MoveState? initialState = null;
            
            if (context.GameOrSimContext is GameContext gc)
            {
                var enemyV = gc.GetEntityWithID(enemyID);
                var targetV = gc.GetEntityWithID(this.targetID);

                // In a GameContext a missing enemy, missing target or unflipped target ends the
                // action before any damage is dealt.
                if (enemyV == null || targetV == null || !targetV.isCardFlipped)
                {
                    yield break;
                }
                
                initialState = new MoveState(enemyV.position.value, 0, 0, 1);
                var vecToTarget = enemyV.boardLocation.location.GetVectorDistance(targetV.boardLocation.location);

                // Close-range attacks keep the full board vector, so their lunge grows with
                // distance. Other attacks use a unit vector and lunge half a card plus margin
                // toward the target. With a normalized vector of (1, 0), the offset is (margin +
                // size) / 2 along x.
                if (attackType != AttackType.CloseRange)
                {
                    vecToTarget = vecToTarget.Normalized();
                }

                // The wind-up below pulls back by half this offset. With a unit vector of (1, 0),
                // the lunge ends at +(margin + size)/2 along x and the wind-up at -(margin +
                // size)/4.
                var stateOffset = vecToTarget * (Invariants.CardMarginScreen + Invariants.CardSizeScreen) / 2;
                
                // Compares against π/2. For a purely vertical vector, the 0.001 nudge decides the
                // side: (0, 1) gives an angle just under π/2 and is not left, while (0, -1) gives
                // just over and counts as left.
                var movingLeft = Math.Abs(vecToTarget.AngleTo(new Godot.Vector2(1, 0.001f))) > 1.5707964f;
                targetState = new MoveState(enemyV.position.value + stateOffset, 0,
                    movingLeft ? -0.2f : 0.2f, 1);
                
                var windUpState = new MoveState(enemyV.position.value - stateOffset / 2, 0,
                    movingLeft ? 0.5f : -0.5f, 1);

                // The angle is passed to the melee hit animation as its direction.
                var direction = vecToTarget.AngleTo(new Godot.Vector2(1, 0));

                // Waits for the 13-tick wind-up. The infinite interpolation then holds the
                // wound-up pose until the next animation replaces it.
                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(enemyV, initialState, windUpState, new FixedInterpolation(13, EasingFunction.EaseInOutCubic), CardMoveComponent.MoveName.PreCombat, (int) context.GameOrSimContext.IngameTick);
                AnimationUtils.StartAnimation(enemyV, windUpState, windUpState, new InfiniteInterpolation(), CardMoveComponent.MoveName.PreCombat, (int) context.GameOrSimContext.IngameTick);
                
                // Other actions can run between wind-up and strike, so the enemy is fetched again
                // afterwards and may now be missing or destroyed.
                yield return new BeforeEnemyAttackPlaceholderAction();
                
                enemyV = gc.GetEntityWithID(enemyID);
                if (enemyV != null && !enemyV.isDestroyed)
                {
                    if (attackType == AttackType.CloseRange)
                    {
                        yield return new TriggerSoundAction("enemyAttack");
                    }
                    else
                    {
                        yield return new TriggerSoundAction("arrowShoot");
                    }

                    // The lunge takes 7 ticks, and the pose is then held at the target offset
                    // until the return animation.
                    yield return AnimationUtils.StartAnimationAndWaitUntilFinished(enemyV, windUpState, targetState, new FixedInterpolation(7, EasingFunction.EaseInCubic), CardMoveComponent.MoveName.Combat, (int) context.GameOrSimContext.IngameTick);
                    AnimationUtils.StartAnimation(enemyV, targetState, targetState, new InfiniteInterpolation(), CardMoveComponent.MoveName.Combat, (int) context.GameOrSimContext.IngameTick);

                    if (attackType == AttackType.CloseRange)
                    {
                        // The wrapper delays the lookup of the entity at the target's cell until
                        // the wrapper executes, using the target entity captured above.
                        yield return new WrapperAction((l, payload) => {
                            return (IActionData)new TriggerAnimationAction(l.GameOrSimContext._GetBoardLocationEntity(targetV.boardLocation.location)!.iD.value, new AnimationTrigger("meleeAttack", new Dictionary<string, object>()
                            {
                                {"direction", direction}
                            }));
                        });
                    }
                    else
                    {
                        // The projectile flies from the enemy's screen position to the target's.
                        yield return new SpawnProjectileAction(this.projectileType!.Value, enemyV.position.value, targetV.position.value);
                    }
                }
            }

            // Runs in every context. Damage needs a flipped, undestroyed target and an enemy that
            // still exists and is not destroyed.
            var target = context.GameOrSimContext._GetEntityWithID(this.targetID);
            var enemy  = context.GameOrSimContext._GetEntityWithID(this.enemyID);
            
            if (target != null && target.isCardFlipped && !target.isDestroyed)
            {
                if (enemy != null && !enemy.isDestroyed)
                {
                    var giveUpScreenShake = false;
                    yield return new HurtTargetAction(target.iD.value, attackValue, HurtSource.Enemy, HurtType.Regular, giveUpScreenShake);
                }
            }
            
            if (context.GameOrSimContext is GameContext gc2)
            {
                var enemyAfterAttack = gc2.GetEntityWithID(enemyID);
                
                if (enemyAfterAttack != null && !enemyAfterAttack.isDestroyed)
                {
                    // Both states are set whenever this point is reached in a GameContext, because
                    // the first branch either assigned them or ended the iterator early. The
                    // return takes 60/2 = 30 ticks.
                    yield return AnimationUtils.StartAnimationAndWaitUntilFinished(enemyAfterAttack, targetState!,
                        initialState!, new FixedInterpolation(60/2, EasingFunction.EaseOutQuad), CardMoveComponent.MoveName.Combat,
                        (int) context.GameOrSimContext.IngameTick);
                }
            }
        }
    }
    
    /// <summary>
    /// Implements IActionData directly: it sets the turn entity's quick-turn flag and reports
    /// itself finished in the same call.
    /// </summary>
    public class SetQuickTurnAction : IActionData
    {
        private readonly bool isQuickTurn;

        public SetQuickTurnAction(bool isQuickTurn)
        {
            this.isQuickTurn = isQuickTurn;
        }

        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            context.GameOrSimContext.TurnEntity.isQuickTurn = isQuickTurn;
            return ActionResultFinished.Simple;
        }
    }
}
