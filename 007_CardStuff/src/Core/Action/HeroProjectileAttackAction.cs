/*
 * Plays out a ranged hero attack with the hero's top weapon as a stream of actions. Only Missile
 * and Magic attack types go on: a projectile is spawned from hero to target, the target gets a
 * directional animation, and the weapon behavior's pre-hit, hit and post-hit hooks are yielded.
 * When any PiercingBuff exists, the attack continues in a straight line past the target, hitting
 * each face-up card with health until the board edge or a blocker, with the buffs' source cards
 * activated around that pass. The weapon's after-hit and after-attack hooks close the sequence
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using Core.Card;
using Core.Service;
using Action;

namespace Core.Action
{
    public class HeroProjectileAttackAction : SimpleAction
    {
        /// <summary>
        /// Entity IDs rather than entities are stored; both are resolved against the game or
        /// simulation context only when Act runs.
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
            var hero = context.GameOrSimContext._GetEntityWithID(heroID);
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            // Fallback positions used when hero or target has no board location, so a direction
            // can still be computed; with both missing, the direction is taken from (0,0) towards
            // (0,1).
            var heroBoardLocation = BoardLocation.Create(0, 0);
            var targetBoardLocation = BoardLocation.Create(0, 1);
            // Stays Monster when the target has no card; this value is passed to the after-hit and
            // after-attack hooks at the end.
            var targetType = CardType.Monster;
            if (hero.hasBoardLocation) heroBoardLocation = hero.boardLocation.location;
            if (target.hasBoardLocation) targetBoardLocation = target.boardLocation.location;
            if (target.hasCard) targetType = target.card.data.GetCardType();

            // This one direction orients every animation and is the step used to walk behind the
            // target in the piercing pass.
            var direction = BoardUtils.GetCardinalOrDiagonalDirection(heroBoardLocation, targetBoardLocation);

            var weapon = CombatService.GetTopHeroWeapon(context.GameOrSimContext, true);

            var weaponCardBehavior =
                CardRepository.GenerateCardBehaviorFromData(weapon.card.data) as IWeaponCardBehavior;
            var attackType = hero.attackValue.attackType;
            // Any attack type other than Missile or Magic ends the action here, before any
            // projectile or hook is yielded.
            if (attackType != AttackType.Missile && attackType != AttackType.Magic)
            {
                yield break;
            }
            
            //spawn projectile from hero to target
            yield return new SpawnProjectileAction(weaponCardBehavior.GetProjectileType(), hero, target);
            if (target.hasBoardLocation)
            {
                // The animation goes to the entity found at the target's board location, looked up
                // by location rather than by the target ID.
                var targetEntity = context.GameOrSimContext._GetBoardLocationEntity(target.boardLocation.location).iD
                    .value;
                var targetTrigger = new TriggerAnimationAction(targetEntity,
                    new AnimationTrigger("rangedAttack", new Dictionary<string, object>
                        {{"direction", direction.ToRotation()}}));
                yield return targetTrigger;
            }

            // Captured before the hit hooks are yielded, so the post-hit hook receives the
            // location the target had when the attack began; null when the target had no board
            // location.
            var lastKnownTargetBoardLocation = !target.hasBoardLocation
                ? (BoardLocation?) null
                : target.boardLocation.location;
            // pre attack hit
            foreach (var actionData in weaponCardBehavior.OnPreAttackHits(hero, weapon, target,
                context.GameOrSimContext, attackType))
            {
                yield return actionData;
            }

            //attack hits
            foreach (var actionData in weaponCardBehavior.OnAttackHits(hero, weapon, target, context.GameOrSimContext,
                attackType))
            {
                yield return actionData;
            }

            //post attack hit
            foreach (var actionData in weaponCardBehavior.OnPostAttackHits(hero, weapon, target,
                context.GameOrSimContext, attackType, lastKnownTargetBoardLocation))
            {
                yield return actionData;
            }

            //attack behind
            if (context.GameOrSimContext.FilterBuffs<PiercingBuff>().Any())
            {
                // Every piercing buff's source card is activated before the pass; the buff list is
                // fetched again after the pass to deactivate them.
                foreach (var piercingBuff in context.GameOrSimContext.FilterBuffs<PiercingBuff>())
                {
                    yield return new ActivateCardAction(piercingBuff.Source, true);
                }

                // The target location is read again here so the pass starts from where the target
                // is now; if it has no board location, the value read at the start is kept.
                if (target.hasBoardLocation) targetBoardLocation = target.boardLocation.location;
                var currentBoardLocation = targetBoardLocation;
                // Origin of the next projectile; it only advances when a card is actually hit, so
                // each projectile starts at the last card that was hit.
                var previousTargetLocation = targetBoardLocation;
                while (true)
                {
                    // consider next behind card
                    var toLocation = currentBoardLocation + direction;
                    // Stepping off the board ends the pass.
                    if (!toLocation.IsValid()) break;

                    var targetCards = context.GameOrSimContext._GetCardsWithBoardLocation(toLocation).ToList();
                    // An empty cell does not stop the pass: currentBoardLocation moves onto it and
                    // the next cell is tried. Example: the cell behind the target is empty and the
                    // one after holds a face-up monster; that monster is hit and its projectile
                    // starts at the original target's position.
                    if (targetCards.Any())
                    {
                        var successorTarget = targetCards.First();
                        // Only the first card at the cell is considered; if it lacks health or a
                        // board location, or is face down, it blocks the shot and the pass ends.
                        if (!successorTarget.hasHealth || !successorTarget.isCardFlipped ||
                            !successorTarget.hasBoardLocation) // must have health and must be face up
                        {
                            break;
                        }

                        var successorBoardLocation = successorTarget.boardLocation.location;
                        //spawn projectile from previous target to next target
                        yield return new SpawnProjectileAction(weaponCardBehavior.GetProjectileType(),
                            ScreenPositionUtils.CalculateBoardPositionScreen(previousTargetLocation),
                            ScreenPositionUtils.CalculateBoardPositionScreen(successorBoardLocation));
                        var targetEntity = context.GameOrSimContext._GetBoardLocationEntity(successorBoardLocation).iD
                            .value;
                        var targetTrigger = new TriggerAnimationAction(targetEntity,
                            new AnimationTrigger("rangedAttack", new Dictionary<string, object>
                                {{"direction", direction.ToRotation()}}));
                        yield return targetTrigger;

                        // pre attack hit
                        foreach (var actionData in weaponCardBehavior.OnPreAttackHits(hero, weapon, successorTarget,
                            context.GameOrSimContext, attackType))
                        {
                            yield return actionData;
                        }

                        //attack hits
                        foreach (var actionData in weaponCardBehavior.OnAttackHits(hero, weapon, successorTarget,
                            context.GameOrSimContext, attackType))
                        {
                            yield return actionData;
                        }

                        //post attack hit
                        foreach (var actionData in weaponCardBehavior.OnPostAttackHits(hero, weapon, successorTarget,
                            context.GameOrSimContext, attackType, successorBoardLocation))
                        {
                            yield return actionData;
                        }

                        // If the hit card still has a board location, the walk continues from
                        // where it is now; otherwise it continues from the cell it was found in.
                        if (successorTarget.hasBoardLocation)
                        {
                            previousTargetLocation = successorTarget.boardLocation.location;
                            toLocation = successorTarget.boardLocation.location;
                        }
                    }

                    currentBoardLocation = toLocation;
                }

                foreach (var piercingBuff in context.GameOrSimContext.FilterBuffs<PiercingBuff>())
                {
                    yield return new DeactivateCardAction(piercingBuff.Source);
                }
            }
            //after attacks hit
            foreach (var actionData in weaponCardBehavior.OnAfterAttacksHaveHit(hero, weapon, targetID,
                context.GameOrSimContext, targetType))
            {
                yield return actionData;
            }

            //after attack
            foreach (var actionData in weaponCardBehavior.OnAfterAttack(hero, weapon, context.GameOrSimContext,
                targetType))
            {
                yield return actionData;
            }
        }
    }
}
