/*
 * Animates the hero's attacks by moving its card on screen around a wrapped action that performs
 * the attack itself. The melee version is split into three calls by Type. PreOnly pulls the card
 * back into a wind-up pose and holds it there. Main lunges toward the target, then runs the
 * wrapped action alongside the move home. MissPost cancels the attack and slides the card back.
 * The ranged version does one lunge and return, and builds its wrapped action only when it is
 * needed. Outside a GameContext both skip all visuals and yield just the wrapped action.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Utils;
using Base.Card;
using CardStuff.Action;
using CardStuff.Utils;
using Godot;
using GodotComponents;
using MoreLinq;

namespace Core.Action
{
    public class VisualHeroMeleeAttackAction : SimpleAction
    {
        readonly EntityID heroID;
        readonly EntityID targetID;
        /// <summary>
        /// Inside a GameContext only the Main type yields this, running it in parallel with the
        /// card's move home.
        /// </summary>
        readonly IActionData wrappedAttackAction;
        readonly bool unarmed;
        readonly Type type;

        public enum Type
        {
            PreOnly,
            Main,
            MissPost
        }

        public VisualHeroMeleeAttackAction(EntityID heroID, EntityID targetID, IActionData wrappedAttackAction, bool unarmed, Type type)
        {
            this.heroID = heroID;
            this.targetID = targetID;
            this.wrappedAttackAction = wrappedAttackAction;
            this.unarmed = unarmed;
            this.type = type;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext gameContext)
            {
                var hero = gameContext.GetEntityWithID(heroID);
                var target = gameContext.GetEntityWithID(targetID);
                
                // Home is taken from the hero's board cell rather than its current screen
                // position, so every return move lands on the grid slot.
                var initialPoint = ScreenPositionUtils.CalculateBoardPositionScreen(hero.boardLocation.location);
                var initialState = new MoveState(initialPoint, 0, 0, 1);

                // If the target is gone or off the board, Main still runs the attack while easing
                // the card home from wherever its current move ends, MissPost cancels, and PreOnly
                // does nothing.
                if (target == null || !target.hasBoardLocation)
                {
                    if (type == Type.PreOnly)
                    {
                        yield break;
                    }

                    if (type == Type.MissPost)
                    {
                        yield return new TriggerAnimationAction(hero.iD.value, new AnimationTrigger("cancelAttack"));
                        yield return new VisualOnlyMoveCardAction(heroID, initialState, new FixedInterpolation(15, EasingFunction.EaseOutQuad), CardMoveComponent.MoveName.External);
                    }
                    else
                    {
                        yield return new ParallelAction(wrappedAttackAction,
                            AnimationUtils.StartAnimationAndWaitUntilFinished(hero, hero.cardMove.End, initialState,
                                new FixedInterpolation(15, EasingFunction.EaseOutQuad),
                                CardMoveComponent.MoveName.External, context.GameOrSimContext.IngameTick));
                    }
                    yield break;
                }

                var targetLocationEntityID =
                    context.GameOrSimContext._GetBoardLocationEntity(target.boardLocation.location).iD.value;

                var distance = BoardUtils.GetVectorDistance(
                    hero.boardLocation.location, target.boardLocation.location);
                
                // The board distance vector is scaled by one card plus margin and halved, so the
                // lunge stops partway toward the target; a distance of (1, 0) gives an offset of
                // half of margin plus size along x.
                var distanceWithMargin = (distance * (Invariants.CardMarginScreen + Invariants.CardSizeScreen))/2;
                // The card counts as mirrored when the target lies within 90 degrees of the
                // positive x axis, which sets the sign of the third MoveState value in the lunge
                // and wind-up states.
                var cardMirrored = Mathf.Abs(distance.AngleTo(new Vector2(1, 0.001f))) <= Mathf.Pi / 2;
                
                var targetState = new MoveState(initialPoint + distanceWithMargin, 0, cardMirrored ? 0.5f : -0.5f, 1);
                // The wind-up sits half the lunge offset behind home, on the side away from the
                // target, with the opposite sign to the lunge.
                var windUpState = new MoveState(initialPoint - distanceWithMargin / 2, 0, cardMirrored ? -0.5f : 0.5f, 1);
                
                // Angle handed to the target cell's meleeAttack animation.
                var direction = distance.AngleTo(new Vector2(1, 0));
                
                if (type == Type.PreOnly)
                {
                    yield return AnimationUtils
                        .StartAnimationAndWaitUntilFinished(hero, initialState, windUpState,
                            new FixedInterpolation(13, EasingFunction.EaseInOutCubic),
                            CardMoveComponent.MoveName.ExternalQueued, context.GameOrSimContext.IngameTick);
                    // Not waited on: the infinite interpolation keeps the card parked at the
                    // wind-up pose until a later move replaces it.
                    AnimationUtils.StartAnimation(hero, windUpState, windUpState, new InfiniteInterpolation(),
                        CardMoveComponent.MoveName.ExternalQueued, context.GameOrSimContext.IngameTick);
                        
                }
                else if (type == Type.Main)
                {
                    yield return new TriggerSoundAction("heroAttack");
                    
                    if (unarmed)
                    {
                        yield return new TriggerAnimationAction(hero.iD.value, new AnimationTrigger("unarmed"));
                    }
                    
                    // The lunge starts from windUpState, which matches where a preceding PreOnly
                    // call left the card.
                    yield return AnimationUtils.StartAnimationAndWaitUntilFinished(hero, 
                        windUpState, targetState, new FixedInterpolation(7, EasingFunction.EaseInCubic),CardMoveComponent.MoveName.External,
                        context.GameOrSimContext.IngameTick);
                    
                    AnimationUtils.StartAnimation(hero, targetState, targetState, new InfiniteInterpolation(),
                        CardMoveComponent.MoveName.External, context.GameOrSimContext.IngameTick);

                    // The attack and the 30-step trip home run together; the slash plays on the
                    // target's board location entity rather than the target card, and unarmed
                    // attacks replace it with a no-op.
                    yield return new ParallelAction(wrappedAttackAction,
                        new SequenceAction(
                            new WrapperAction((l, payload) =>
                                unarmed
                                    ? NoopAction.Instance
                                    : new TriggerAnimationAction(targetLocationEntityID,
                                        new AnimationTrigger("meleeAttack",
                                            new Dictionary<string, object>
                                            {
                                                { "direction", direction }
                                            }))), AnimationUtils.StartAnimationAndWaitUntilFinished(hero,
                                targetState, initialState, new FixedInterpolation(30, EasingFunction.EaseOutQuad),
                                CardMoveComponent.MoveName.External, context.GameOrSimContext.IngameTick)));
                    
                } else if (type == Type.MissPost)
                {
                    // A miss cancels the attack animation and eases the card back to its home cell
                    // over 15 steps.
                    yield return new TriggerAnimationAction(hero.iD.value, new AnimationTrigger("cancelAttack"));
                    yield return new VisualOnlyMoveCardAction(heroID, initialState, new FixedInterpolation(15, EasingFunction.EaseOutQuad), CardMoveComponent.MoveName.External);
                }
            }
            else
            {
                // Just skip visualization with missing Godot node.
                yield return wrappedAttackAction;
            }
        }
    }

    public class VisualHeroRangedAttackAction : SimpleAction
    {
        readonly EntityID heroID;
        readonly EntityID targetID;
        /// <summary>
        /// Invoked only after the lunge has been yielded, or straight away when there is no
        /// GameContext, so the attack action is built at the moment it runs.
        /// </summary>
        readonly System.Func<IActionData> wrappedAttackActionF;

        public VisualHeroRangedAttackAction(EntityID heroID, EntityID targetID, System.Func<IActionData> wrappedAttackActionF)
        {
            this.heroID = heroID;
            this.targetID = targetID;
            this.wrappedAttackActionF = wrappedAttackActionF;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            if (context.GameOrSimContext is GameContext gameContext)
            {
                var hero = gameContext.GetEntityWithID(heroID);
                var target = gameContext.GetEntityWithID(targetID);
                var targetLocationEntityID =
                    context.GameOrSimContext._GetBoardLocationEntity(target.boardLocation.location).iD.value;

                // Unlike melee, home is the hero's current screen position, so the card returns to
                // wherever it was when the attack began.
                var initialState = new MoveState(hero.position.value, 0, 0, 1);
                
                var distance = BoardUtils.GetVectorDistance(
                    hero.boardLocation.location, target.boardLocation.location);
                
                // LimitLength(1) caps the offset at half of one card plus margin, so a distant
                // target gets the same short lunge as a target one cell away.
                var distanceWithMargin = (distance.LimitLength(1) * (Invariants.CardMarginScreen + Invariants.CardSizeScreen))/2;
                var cardMirrored = Mathf.Abs(distance.AngleTo(new Vector2(1, 0.001f))) <= Mathf.Pi / 2;
                
                var targetState = new MoveState(hero.position.value + distanceWithMargin, 0, cardMirrored ? 0.5f : -0.5f, 1);
                
                var direction = distance.AngleTo(new Vector2(1, 0));

                yield return new TriggerSoundAction("heroAttack");
                    
                // A 30-step back-eased lunge replaces the melee wind-up, and the card is then held
                // at the lunge point until the move home starts.
                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(hero, 
                    initialState, targetState, new FixedInterpolation(30, EasingFunction.EaseInOutBackD),CardMoveComponent.MoveName.External,
                    context.GameOrSimContext.IngameTick);
                
                AnimationUtils.StartAnimation(hero, targetState, targetState, new InfiniteInterpolation(),
                    CardMoveComponent.MoveName.External, context.GameOrSimContext.IngameTick);

                yield return new ParallelAction(wrappedAttackActionF(),
                    AnimationUtils.StartAnimationAndWaitUntilFinished(hero, 
                        targetState, initialState, new FixedInterpolation(30, EasingFunction.EaseOutQuad),CardMoveComponent.MoveName.External,
                        context.GameOrSimContext.IngameTick));
            }
            else
            {
                // Just skip visualization with missing Godot node.
                yield return wrappedAttackActionF();
            }
        }
    }
}
