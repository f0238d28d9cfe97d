/*
 * Builds game actions that mostly yield further actions instead of changing state themselves. The
 * actions cover an enemy attack with windup, strike and return animation, a push that slides a
 * card until it is blocked or leaves the board, equip and drop requests for gear, small visual
 * effects, a quick-turn flag setter and empty placeholder actions. SimpleAction subclasses return
 * their follow-up actions from an iterator, so code after a yield runs only when enumeration
 * resumes. The enemy attack therefore looks up entities again after its hook point. IActionData
 * classes act at once and return an IActionResult, which may carry a follow-up sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Base.Utils;
using Godot;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using Base.Utils.Loot;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Card;
using Core.Networking;
using Newtonsoft.Json;

#pragma warning disable CS0649
#pragma warning disable CS0169
namespace Core.Action
{
    /// <summary>
    /// Enemy attack in four steps: windup, a hook point, then a lunge or projectile with optional
    /// poison, then damage and a return to the resting spot. All movement and effects run only when
    /// the context is a GameContext. In any other context only the damage step runs.
    /// </summary>
    public class EnemyAttackAction : SimpleAction
    {
        public readonly EntityID enemyID;
        private readonly EntityID targetID;
        public readonly int attackValue;
        private readonly AttackType attackType;
        /// <summary>
        /// Read with .Value when the attack is neither Melee nor Paladin, so those attacks must be
        /// built with a projectile type.
        /// </summary>
        private readonly ProjectileType? projectileType;
        /// <summary>
        /// Amount of poison applied before damage; zero or less skips the poison step.
        /// </summary>
        private readonly int applyPoison;

        public EnemyAttackAction(int attackValue, EntityID enemyID, EntityID targetID, AttackType attackType, ProjectileType? projectileType=null, int applyPoison = 0)
        {
            this.attackValue = attackValue;
            this.enemyID = enemyID;
            this.targetID = targetID;
            this.attackType = attackType;
            this.projectileType = projectileType;
            this.applyPoison = applyPoison;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // Declared outside the GameContext block so the final return animation can reuse them;
            // they stay null outside a GameContext, where that block is skipped as well.
            MoveState returnState = null;
            MoveState targetState = null;

            if (context.GameOrSimContext is GameContext ctx)
            {
                var enemyV = ctx.GetEntityWithID(enemyID);
                var targetV = ctx.GetEntityWithID(targetID);
                // A missing attacker or target, or a face-down target, ends the attack with no
                // effect.
                if (enemyV == null || targetV == null || !targetV.isCardFlipped)
                {
                    yield break;
                }
                // Starting cells are kept so the code can detect, after the hook point, whether
                // either card moved.
                var sourceLocation = enemyV.boardLocation.location;
                var targetLocation = targetV.boardLocation.location;

                Vector2 originalPosition = enemyV.position.value;
                returnState =
                    new MoveState(originalPosition, 0, 0, 1);

                // Melee and Paladin keep the raw board offset, so the lunge reaches further for a
                // more distant target; other attack types use only the unit direction.
                Vector2 dirVector = BoardUtils.GetVectorDistance(sourceLocation, targetLocation);
                if (attackType != AttackType.Melee && attackType != AttackType.Paladin)
                {
                    dirVector = dirVector.Normalized();
                }

                // Half of one card pitch (card size plus margin) along the attack direction. The
                // strike moves forward by this much and the windup pulls back by half of it. For
                // example, with a direction of (1,0) and a pitch of 100, the strike moves +50 and
                // the windup -25 on x.
                Vector2 dirV = (dirVector * (Invariants.CardMarginScreen + Invariants.CardSizeScreen) / 2);

                // The reference vector is nudged by 0.001 in y so straight up and straight down
                // fall on different sides of the 90 degree test. (0,1) gives an angle just under
                // pi/2, which is true; (0,-1) gives just over pi/2, which is false. This flag
                // picks the sign of the tilt.
                bool isLeft = Mathf.Abs(dirVector.AngleTo(new Vector2(1, 0.001f))) <= Mathf.Pi / 2;

                // The strike pose tilts 0.2 on z while the windup tilts 0.5 the opposite way, so
                // the card leans back and then snaps forward.
                targetState =
                    new MoveState(originalPosition + dirV, 0, isLeft ? 0.2f : -0.2f, 1);
                MoveState windupState =
                    new MoveState(originalPosition - dirV / 2, 0, isLeft ? -0.5f : 0.5f, 1);

                // Signed angle of the attack, handed to the target tile's meleeAttack animation.
                float direction = dirVector.AngleTo(new Vector2(1, 0));

                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(enemyV, returnState, windupState,
                    new FixedInterpolation(13, EasingFunction.EaseInOutCubic), standardAttackMovementPriority,
                    context.GameOrSimContext.IngameTick
                );
                // The card holds the windup pose with no end time, so it stays drawn back while
                // the hook point's actions play out.
                AnimationUtils.StartAnimation(enemyV, windupState, windupState, new InfiniteInterpolation(),
                    standardAttackMovementPriority,
                    context.GameOrSimContext.IngameTick
                );
                // Hook point before the strike. Actions run here can move or destroy cards, which
                // is why the entities are fetched again below.
                yield return new BeforeEnemyAttackPlaceholderAction();

                // Animation might have animations ->
                //          1. We store the updated data before starting the animation action
                //          2. We need to check if monster is still valid to attack
                enemyV = ctx.GetEntityWithID(enemyID);
                targetV = ctx.GetEntityWithID(targetID);
                if (enemyV == null || enemyV.isDestroyed || !enemyV.hasBoardLocation)
                {
                    yield break;
                }

                // If the enemy was moved during the hook, its board offset times the card pitch
                // gives its new screen spot. For example, one cell to the right shifts every pose
                // by one pitch on x. All three poses are then rebuilt around that spot.
                var distance = BoardUtils.GetVectorDistance(sourceLocation, enemyV.boardLocation.location);
                Vector2 currentPosition = originalPosition + distance * (Invariants.CardMarginScreen + Invariants.CardSizeScreen);

                returnState =
                    new MoveState(currentPosition, returnState.RotationY, returnState.RotationZ,
                        returnState.Scale);

                targetState =
                    new MoveState(currentPosition + dirV, targetState.RotationY, targetState.RotationZ,
                        targetState.Scale);

                // The new windup pose takes the enemy's actual current z rotation, so the next
                // animation starts from the pose it really has.
                float rotationZ = enemyV.hasRotation ? enemyV.rotation.value.GetEuler().z : 0;
                windupState =
                    new MoveState(currentPosition - dirV / 2, windupState.RotationY, rotationZ, windupState.Scale);
                // Because && binds tighter than ||, the moved-cell test applies only to
                // non-AreaRep attacks. A missing target or one off the board, or a sleeping enemy,
                // cancels every attack type. A cancel plays cancelAttack, eases back over 15 and
                // deals no damage.
                if (targetV == null
                    || targetV.isDestroyed
                    || !targetV.hasBoardLocation
                    || enemyV.hasSleeping
                    || attackType != AttackType.AreaRep
                    && (enemyV.boardLocation.location != sourceLocation
                        || targetV.boardLocation.location != targetLocation)
                    )
                {
                    yield return new TriggerAnimationAction(enemyV.iD.value, new AnimationTrigger("cancelAttack"));
                    yield return AnimationUtils.StartAnimationAndWaitUntilFinished(enemyV, windupState, returnState,
                        new FixedInterpolation(15, EasingFunction.EaseOutQuad), standardMovementPriority,
                        context.GameOrSimContext.IngameTick
                    );
                    yield break;
                }

                if (attackType == AttackType.Melee || attackType == AttackType.Paladin)
                {
                    yield return new TriggerSoundAction("enemyAttack");
                }
                else
                {
                    yield return new TriggerSoundAction("arrowShoot");
                }

                // The strike takes 7 with an ease-in. The card then holds at the strike pose until
                // the return animation after damage.
                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(enemyV, windupState, targetState,
                    new FixedInterpolation(7, EasingFunction.EaseInCubic), standardMovementPriority,
                    context.GameOrSimContext.IngameTick
                );
                AnimationUtils.StartAnimation(enemyV, targetState, targetState, new InfiniteInterpolation(),
                    standardMovementPriority,
                    context.GameOrSimContext.IngameTick
                );


                if (attackType == AttackType.Melee || attackType == AttackType.Paladin)
                {
                    // The lambda looks up the tile entity under the target only when the wrapper
                    // runs, so it uses the target's location at that moment.
                    yield return new WrapperAction((context, payload) =>
                        {
                            return new TriggerAnimationAction(
                                context.GameOrSimContext._GetBoardLocationEntity(targetV.boardLocation.location)
                                    .iD
                                    .value,
                                new AnimationTrigger(
                                    "meleeAttack",
                                    new Dictionary<string, dynamic>() {{"direction", direction}}
                                )
                            );
                        }
                    );
                }
                else
                {
                    yield return new SpawnProjectileAction(projectileType.Value, enemyV.position.value,
                        targetV.position.value);
                }

                if (applyPoison > 0)
                {
                    // The target is fetched again because the strike may have removed it. Poison
                    // goes on before the damage from this attack.
                    if ((targetV = ctx.GetEntityWithID(targetID)) != null && targetV.hasID)
                    {
                        yield return new ApplyPoisonAction(targetV.iD.value, applyPoison);
                        yield return new TriggerSoundAction("poison");
                        if (targetV.hasBoardLocation)
                        {
                            yield return new TriggerAnimationAction(
                                context.GameOrSimContext._GetBoardLocationEntity(targetV.boardLocation.location)
                                    .iD.value,
                                new AnimationTrigger("poison")
                            );
                        }

                        // The delay lets the poison sound and animation play before damage lands.
                        yield return new DelayAction(10);
                    }
                }
            }

            // This step runs in every context type. Damage requires a face-up, living target and
            // an attacker that still exists and is not destroyed.
            var targetEntity = context.GameOrSimContext._GetEntityWithID(targetID);
            var enemyEntity = context.GameOrSimContext._GetEntityWithID(enemyID);
            if (targetEntity != null && targetEntity.isCardFlipped && !targetEntity.isDestroyed &&
                enemyEntity != null && !enemyEntity.isDestroyed)
            {
                bool forced = false;
                yield return new HurtTargetAction(targetEntity.iD.value, attackValue, HurtSource.Monster, HurtType.Regular,
                    forced);
            }

            // The enemy returns from the strike pose over 30 only while it still exists and is not
            // destroyed. After a cancel this point is never reached.
            if (context.GameOrSimContext is GameContext ctx2 &&
                ctx2.GetEntityWithID(enemyID) is GameEntity enemyV2 && !enemyV2.isDestroyed)
            {
                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(enemyV2, targetState, returnState,
                    new FixedInterpolation(30, EasingFunction.EaseOutQuad), standardMovementPriority,
                    context.GameOrSimContext.IngameTick
                );
            }
        }
    }

    /// <summary>
    /// Sets the turn entity's quick flag at once. RequestEquipCardAction reads this flag when it
    /// builds its animation parameters.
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

    /// <summary>
    /// Pushes a card in one direction. The card slides across empty cells until the next cell is
    /// occupied or off the board. When it is blocked, the pushed card takes damage and the push
    /// carries on into the blocker, or the two swap places if a swap buff applies.
    /// </summary>
    public class PushAction : SimpleAction
    {
        private readonly EntityID targetID;
        private readonly BoardDirection direction;
        /// <summary>
        /// True only for the push that follows a swap; it skips the on-push buff effects.
        /// </summary>
        private readonly bool isContinuationPush;
        public readonly int strength;

        public PushAction(EntityID targetID, int strength, BoardDirection direction, bool isContinuationPush=false)
        {
            this.targetID = targetID;
            this.strength = strength;
            this.direction = direction;
            this.isContinuationPush = isContinuationPush;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            IGameOrSimEntity target = context.GameOrSimContext._GetEntityWithID(targetID);
            if (target != null && target.hasBoardLocation)
            {
                if (!target.hasID) {
                    yield break;
                }

                // A face-down card is turned face up before it moves.
                if (!target.isCardFlipped)
                {
                    yield return new FlipCardAction(target.iD.value, true);
                }

                // A push-immune card only plays an animation and waits; it does not move and takes
                // no damage.
                if (target.hasImmunityToPush)
                {
                    yield return new TriggerAnimationAction(targetID, new AnimationTrigger("immune"));
                    yield return new DelayAction(30);
                }
                else
                {
                    yield return new TriggerAnimationAction(targetID, new AnimationTrigger("push"));

                    // Each matching buff instance runs once, so two sleep buffs put the target to
                    // sleep twice. Continuation pushes skip this part so a swapped card is not hit
                    // a second time.
                    if (!isContinuationPush)
                    {
                        foreach (var buff in context.GameOrSimContext.FilterBuffs<PushingAppliesSleepBuff>())
                        {
                            if (target.hasID && target.isEnemy)
                            {
                                yield return new ActivateCardAction(buff.Source, true);
                                yield return new TrySleepAction(target.iD.value, strength);
                                yield return new DelayAction(20);
                                yield return new DeactivateCardAction(buff.Source);
                            }
                        }

                        foreach (var buff in context.GameOrSimContext.FilterBuffs<SpreadingPlagueBuff>())
                        {
                            if (target.hasID && target.hasHealth && target.isEnemy)
                            {
                                yield return new ActivateCardAction(buff.Source, true);

                                // The poison amount comes from the buff's Modifier, not from the
                                // push strength.
                                yield return new ApplyPoisonAction(target.iD.value, buff.Modifier);
                                yield return new TriggerSoundAction("poison");
                                if (target.hasBoardLocation)
                                {
                                    yield return new TriggerAnimationAction(
                                        context.GameOrSimContext._GetBoardLocationEntity(target.boardLocation.location)
                                            .iD
                                            .value,
                                        new AnimationTrigger("poison")
                                    );
                                }

                                yield return new DelayAction(20);
                                yield return new DeactivateCardAction(buff.Source);
                            }
                        }
                    }

                    // The card moves one cell at a time for at most 6 steps, and strength has no
                    // effect on the distance. Leaving the board yields OnPushOffBoardAction and
                    // ends the push, skipping the final delay. After the loop, atToLocation is
                    // never null: the first pass either sets it or exits.
                    BoardLocation loc = target.boardLocation.location;
                    List<IGameOrSimEntity> atToLocation = null;
                    for (int i = 0; i < 6; i++)
                    {
                        BoardLocation toLoc = loc + direction;
                        if (!BoardUtils.IsValid(toLoc))
                        {
                            yield return new OnPushOffBoardAction(target.iD.value, direction);
                            yield break;
                        }

                        // A non-empty list means the next cell is taken, and the loop stops with
                        // the card still in its current cell.
                        atToLocation = context.GameOrSimContext._GetCardsWithBoardLocation(toLoc).ToList();
                        if (atToLocation.Any())
                            break;

                        yield return new MoveCardOnBoardAction(target.iD.value, toLoc, MoveReason.Pushed);

                        loc = toLoc;
                    }

                    // After 6 free steps the list is empty, so no collision happens.
                    if (atToLocation.Count > 0)
                    {
                        // Only the first card in the blocking cell is handled.
                        var singleAtToLocation = atToLocation[0];
                        if (!singleAtToLocation.isCardFlipped)
                        {
                            yield return new FlipCardAction(singleAtToLocation.iD.value, true);
                        }

                        // The pushed card bops toward the blocker and takes damage equal to
                        // strength only if it has health and is face up.
                        yield return new SmallBopAction(target.iD.value, direction);
                        if (target.hasHealth && target.isCardFlipped)
                        {
                            yield return new HurtTargetAction(target.iD.value, strength, HurtSource.Push, HurtType.Regular);
                        }

                        var hasSwapped = false;
                        if (
                            context.GameOrSimContext.FilterBuffs<PushingSwapsBuff>().Any()
                            && singleAtToLocation.hasID
                            && singleAtToLocation.hasCard
                        )
                        {
                            // The swap happens only when the swap buff is active and the blocker
                            // is the hero or hero gear. For any other blocker the normal chain
                            // push below runs.
                            if (CardUtils.IsHeroGear(singleAtToLocation) || singleAtToLocation.isHero)
                            {
                                hasSwapped = true;
                                if (target.hasID && target.hasBoardLocation && singleAtToLocation.hasBoardLocation)
                                {
                                    // Both move targets are read when this action is built, before
                                    // either card moves, so each card goes to the other's old
                                    // cell.
                                    yield return new ParallelAction(
                                        new MoveCardOnBoardAction(
                                            target.iD.value,
                                            singleAtToLocation.boardLocation.location,
                                            MoveReason.Swap
                                        ),
                                        new MoveCardOnBoardAction(
                                            singleAtToLocation.iD.value,
                                            target.boardLocation.location,
                                            MoveReason.Swap
                                        )
                                    );
                                    
                                }

                                if (target.hasID)
                                {
                                    // After the swap the pushed card goes on as a continuation
                                    // push with the same strength and direction, so the buffs do
                                    // not fire again.
                                    yield return new PushAction(target.iD.value, strength, direction, true);
                                }
                            }
                        }

                        if (!hasSwapped)
                        {
                            if (singleAtToLocation.hasID)
                            {
                                // The blocker gets a fresh non-continuation push with the same
                                // strength, so chains can run across several cards and the buffs
                                // fire for each one. It is hurt after its own push action.
                                yield return new PushAction(singleAtToLocation.iD.value, strength, direction, false);
                            }

                            if (singleAtToLocation.hasID && singleAtToLocation.hasHealth)
                            {
                                yield return new HurtTargetAction(singleAtToLocation.iD.value, strength, HurtSource.Push, HurtType.Regular);
                            }
                        }
                    }

                    // Pause after any push that did not leave the board, immune pushes excepted.
                    yield return new DelayAction(15);
                }
            }
        }
    }

    /// <summary>
    /// Plays the fizzled animation and sound between two delays of 30. A missing target ends it
    /// with nothing played.
    /// </summary>
    public class FizzleAction : SimpleAction
    {
        private readonly EntityID targetID;

        public FizzleAction(EntityID targetID)
        {
            this.targetID = targetID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            if (target == null) yield break;
            yield return new DelayAction(30);
            yield return new TriggerAnimationAction(
                target.iD.value,
                new AnimationTrigger("fizzled")
            );
            yield return new TriggerSoundAction("fizzled");
            yield return new DelayAction(30);
        }
    }

    /// <summary>
    /// Nudges a card a short way toward a direction and back, only in a GameContext.
    /// </summary>
    public class SmallBopAction : SimpleAction
    {
        private readonly EntityID targetID;
        private readonly BoardDirection direction;

        public SmallBopAction(EntityID targetID, BoardDirection direction)
        {
            this.targetID = targetID;
            this.direction = direction;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext ctx)
            {
                var target = ctx.GetEntityWithID(targetID);
                if (target == null || !target.hasBoardLocation) yield break;
                // The start spot comes from the board location, not the current screen position,
                // so the bop always returns the card to its cell spot.
                var originalPosition = ScreenPositionUtils.CalculateBoardPositionScreen(target.boardLocation.location);
                var initialState = new MoveState(originalPosition, 0, 0, 1);
                // The nudge is one fifth of the card width, for example 20 for a width of 100. It
                // goes out over 6 and back over 8.
                var targetState =
                    new MoveState(originalPosition + direction.ToUnitVector() * Invariants.CardSizeScreen.x / 5, 0, 0,
                        1);
                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(target, initialState, targetState,
                    new FixedInterpolation(6, EasingFunction.EaseInCubic), default(CardMoveComponent.MoveName),
                    context.GameOrSimContext.IngameTick
                );
                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(target, targetState, initialState,
                    new FixedInterpolation(8, EasingFunction.EaseInOutCubic), default(CardMoveComponent.MoveName),
                    context.GameOrSimContext.IngameTick
                );
            }
        }
    }

    /// <summary>
    /// Asks the card's behavior to handle a drop. Only cards with an ID and an area of HeroGear,
    /// Trinket or Equipped qualify.
    /// </summary>
    public class RequestDropCardAction : SimpleAction
    {
        private readonly EntityID cardID;
        private readonly RequestDropReason reason;

        public RequestDropCardAction(EntityID cardID, RequestDropReason reason)
        {
            this.cardID = cardID;
            this.reason = reason;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var card = context.GameOrSimContext._GetEntityWithID(cardID);
            if (card == null ||
                !card.hasID ||
                !card.hasCardArea ||
                (
                card.cardArea.Area != CardArea.HeroGear &&
                card.cardArea.Area != CardArea.Trinket &&
                card.cardArea.Area != CardArea.Equipped
                )
            )
            {
                yield break;
            }

            // A behavior object is built from the card's data. Only equipable gear gets the
            // placeholder and its OnDropRequest sequence; any other behavior yields nothing.
            var cardBehavior = CardRepository.GenerateCardBehaviorFromData(card.card.data);
            if (cardBehavior is IEquipableGearCardBehavior egcb)
            {
                yield return new BeforeCardDropPlaceholderAction(card.iD.value, reason);
                yield return new SequenceAction(egcb.OnDropRequest(card, reason, context.GameOrSimContext));
            }
        }
    }

    /// <summary>
    /// Drops a card at once by returning a follow-up sequence: the drop animation, then a move to
    /// the draw pile.
    /// </summary>
    public class DropCardAction : IActionData
    {
        private readonly EntityID cardID;

        public DropCardAction(EntityID cardID)
        {
            this.cardID = cardID;
        }

        public IActionResult Act(ActionExecutionContext context, object payload)
        {
            var card = context.GameOrSimContext._GetEntityWithID(cardID);
            // A card outside the three gear areas finishes with no follow-up actions.
            if (card == null ||
                (
                    card.cardArea.Area != CardArea.HeroGear &&
                    card.cardArea.Area != CardArea.Trinket &&
                    card.cardArea.Area != CardArea.Equipped
                )
            )
            {
                return ActionResultFinished.Simple;
            }

            return new ActionResultFinished(new SequenceAction(
                new TriggerAnimationAction(
                    card.iD.value,
                    new AnimationTrigger(
                        "drop"
                    )
                ),
                new MoveCardToDrawPileAction(
                    card.iD.value,
                    true,
                    20
                )
            ));
        }
    }

    /// <summary>
    /// Equips a card in a fixed order: sound, run stats, the behavior's before-equip actions, the
    /// animation, the move, then the behavior's after-equip actions. A missing card yields nothing,
    /// and a non-equipable card throws.
    /// </summary>
    public class RequestEquipCardAction : SimpleAction
    {
        public readonly EntityID CardID;
        private readonly bool atBottom;

        public RequestEquipCardAction(EntityID cardID, bool atBottom = false)
        {
            CardID = cardID;
            this.atBottom = atBottom;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var card = context.GameOrSimContext._GetEntityWithID(CardID);
            if (card == null)
            {
                yield break;
            }

            var cardBehavior = CardRepository.GenerateCardBehaviorFromData(card.card.data);
            if (cardBehavior is not IEquipableGearCardBehavior ecb)
            {
                throw new Exception("Cannot request equip for a non-equipable card");
            }

            // Sound
            if (ecb is IWeaponCardBehavior)
            {
                yield return new TriggerSoundAction("equipWeapon");
            }
            else if (ecb is BasicSpellCardBehavior)
            {
                yield return new TriggerSoundAction("prepareSpell");
            }
            else if (ecb is BasicTrinketCardBehavior)
            {
                yield return new TriggerSoundAction("equipTrinket");
            }
            else
            {
                yield return new TriggerSoundAction("equipArmor");
            }

            // Dungeon Run Stats
            if (ecb is IWeaponCardBehavior)
            {
                context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update("equipWeapon", 1));
            }
            else if (ecb is BasicSpellCardBehavior) {
                context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update("prepareSpell", 1));
            }
            else if (ecb is BasicArmorCardBehavior) {
                context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update("equipArmor", 1));
            }

            // Behavior Logic
            foreach (var actionData in ecb.OnBeforeEquip(context.GameOrSimContext.HeroEntity, card,
                context.GameOrSimContext))
            {
                yield return actionData;
            }

            // The quick flag is passed to the animation as the "quick" parameter.
            var isQuickTurn = context.GameOrSimContext.TurnEntity.isQuickTurn;
            if (ecb is BasicSpellCardBehavior)
            {
                yield return new TriggerAnimationAction(card.iD.value,
                    new AnimationTrigger("prepare", new Dictionary<string, dynamic>() { { "quick", isQuickTurn } }));
            }
            else
            {
                yield return new TriggerAnimationAction(card.iD.value,
                    new AnimationTrigger("equip", new Dictionary<string, dynamic>() { { "quick", isQuickTurn } }));
            }

            // Trinkets go to the trinket area and all other gear to hero gear; atBottom is used
            // only for hero gear.
            if (ecb is BasicTrinketCardBehavior)
            {
                yield return new MoveCardToTrinketsAction(CardID);
            }
            else
            {
                yield return new MoveCardToHeroGearAction(CardID, atBottom);
            }

            foreach (var actionData in ecb.OnAfterEquip(context.GameOrSimContext.HeroEntity, card,
                context.GameOrSimContext))
            {
                yield return actionData;
            }
        }
    }

    /// <summary>
    /// Marker action that yields nothing.
    /// </summary>
    public class CastScrollPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class PrepareSpellPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class CastSpellPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    /// <summary>
    /// Marker action that yields nothing and carries the attack target and an optional weapon ID in
    /// public fields.
    /// </summary>
    public class BeforeHeroAttackPlaceholderAction : SimpleAction
    {
        public readonly EntityID targetID;
        public readonly EntityID? weaponID;

        public BeforeHeroAttackPlaceholderAction(EntityID targetID, EntityID? weaponID)
        {
            this.targetID = targetID;
            this.weaponID = weaponID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
}
