/*
 * Plays the hero's melee attack as a series of card moves, but only in the live GameContext; in a
 * simulation it yields nothing, so the wrapped attack is not run from here. The Type value picks
 * the phase. PreOnly winds the hero back and holds that pose. Main plays the sound, lunges toward
 * the target, then runs the wrapped attack in parallel with the target impact animation and the
 * move back home. MissPost cancels the attack and slides the hero home. If the target is gone or
 * has no board location, simpler fallbacks are used.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Godot;

namespace Core.Action {
    public class VisualHeroMeleeAttackAction : SimpleAction {
        private readonly EntityID heroID;
        private readonly EntityID targetID;
        /// <summary>
        /// This action is yielded only in the Main case and in the missing-target fallback, each
        /// time in parallel with a move back home.
        /// </summary>
        private readonly IActionData wrappedAttackAction;
        private readonly bool         unarmed;
        private readonly Type         type;

        public VisualHeroMeleeAttackAction(EntityID heroID, EntityID targetID, IActionData wrappedAttackAction,
            bool unarmed, Type type) {
            this.heroID            = heroID;
            this.targetID          = targetID;
            this.wrappedAttackAction = wrappedAttackAction;
            this.unarmed           = unarmed;
            this.type              = type;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            if (context.GameOrSimContext is GameContext gameContext) {
                var hero   = gameContext.GetEntityWithID(heroID);
                var target = gameContext.GetEntityWithID(targetID);

                var originPosition = ScreenPositionUtils.CalculateBoardPositionScreen(hero.boardLocation.location);

                // The resting state at the hero's board screen position; the wind-up and lunge
                // states below are offsets from it.
                var initialState = new MoveState(originPosition, 0, 0, 1);

                // With no target on the board, PreOnly does nothing, and MissPost cancels and
                // slides home. Main runs the attack while animating from the current move end back
                // to the resting state.
                if (target == null || !target.hasBoardLocation) {
                    switch (type) {
                        case Type.PreOnly:
                            yield break;
                        case Type.MissPost:
                            yield return new TriggerAnimationAction(hero.iD.value,
                                new AnimationTrigger("cancelAttack", null));
                            yield return new VisualOnlyMoveCardAction(heroID, initialState,
                                new FixedInterpolation(15, EasingFunction.EaseOutQuad),
                                CardMoveComponent.MoveName.Combat);
                            break;
                        default:
                            yield return new ParallelAction(
                                wrappedAttackAction,
                                AnimationUtils.StartAnimationAndWaitUntilFinished(hero, hero.cardMove.End,
                                    initialState,
                                    new FixedInterpolation(15,
                                        EasingFunction.EaseOutQuad),
                                    CardMoveComponent.MoveName.Combat, context.GameOrSimContext.IngameTick)
                            );
                            yield break;
                    }
                } else {
                    var targetLocationEntityID = context.GameOrSimContext._GetBoardLocationEntity(target.boardLocation
                        .location).iD.value;

                    var targetBoardDistance = BoardUtils.GetVectorDistance(hero.boardLocation.location,
                        target.boardLocation.location);

                    // Half the board distance times the card pitch, so the lunge reaches halfway
                    // to the target; e.g. a distance of (1,0) moves half a card pitch to the
                    // right.
                    var targetScreenDelta = targetBoardDistance
                                            * (Invariants.CardMarginScreen + Invariants.CardSizeScreen) / 2;

                    // True when the target lies within 90 degrees of the right-hand direction;
                    // this chooses the sign of the third MoveState argument, which is opposite for
                    // the lunge and for the wind-up.
                    var targetMirror = Mathf.Abs(targetBoardDistance.AngleTo(new Vector2(1, 0.001f))) <= Mathf.Pi / 2;

                    var targetState = new MoveState(originPosition + targetScreenDelta,
                        0, targetMirror ? 0.5f : -0.5f, 1);

                    // The wind-up pulls back half the lunge offset in the opposite direction.
                    var windUpState = new MoveState(originPosition - targetScreenDelta / 2,
                        0, targetMirror ? -0.5f : 0.5f, 1);

                    // The attack angle is handed to the "meleeAttack" animation on the target's
                    // board location entity.
                    var direction = targetBoardDistance.AngleTo(new Vector2(1, 0));

                    switch (type) {
                        case Type.PreOnly:
                            yield return AnimationUtils.StartAnimationAndWaitUntilFinished(hero, initialState,
                                windUpState,
                                new FixedInterpolation(13,
                                    EasingFunction.EaseInOutCubic),
                                CardMoveComponent.MoveName.PreCombat, context.GameOrSimContext.IngameTick);
                            // Start and end are both windUpState, so the hero stays in the wind-up
                            // pose after the timed move finishes.
                            AnimationUtils.StartAnimation(hero, windUpState, windUpState, new InfiniteInterpolation(),
                                CardMoveComponent.MoveName.PreCombat, context.GameOrSimContext.IngameTick);

                            break;
                        case Type.Main:
                            yield return new TriggerSoundAction("heroAttack");
                            if (unarmed) {
                                yield return new TriggerAnimationAction(hero.iD.value,
                                    new AnimationTrigger("unarmed", null));
                            }

                            yield return AnimationUtils.StartAnimationAndWaitUntilFinished(hero, windUpState,
                                targetState,
                                new FixedInterpolation(7,
                                    EasingFunction.EaseInCubic),
                                CardMoveComponent.MoveName.Combat, context.GameOrSimContext.IngameTick);
                            // Like the wind-up hold, this keeps the hero at the lunge position
                            // until the return move below starts.
                            AnimationUtils.StartAnimation(hero, targetState, targetState, new InfiniteInterpolation(),
                                CardMoveComponent.MoveName.Combat, context.GameOrSimContext.IngameTick);

                            yield return new ParallelAction(
                                wrappedAttackAction,
                                new SequenceAction(
                                    new WrapperAction((g, payload) => {
                                        if (unarmed) {
                                            return NoopAction.Instance;
                                        }

                                        return new TriggerAnimationAction(targetLocationEntityID,
                                            new AnimationTrigger("meleeAttack", new Dictionary<string, object>() {
                                                {"direction", direction}
                                            }));
                                    }),
                                    AnimationUtils.StartAnimationAndWaitUntilFinished(hero, targetState, initialState,
                                        new FixedInterpolation(30,
                                            EasingFunction.EaseOutQuad),
                                        CardMoveComponent.MoveName.Combat,
                                        context.GameOrSimContext.IngameTick)
                                )
                            );

                            break;
                        case Type.MissPost:
                            yield return new TriggerAnimationAction(hero.iD.value,
                                new AnimationTrigger("cancelAttack", null));
                            yield return new VisualOnlyMoveCardAction(heroID, initialState,
                                new FixedInterpolation(15, EasingFunction.EaseOutQuad),
                                CardMoveComponent.MoveName.Combat);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The attack phase to play: wind-up only, the full lunge and hit, or the miss return.
        /// </summary>
        public enum Type {
            PreOnly,
            Main,
            MissPost
        }
    }
}
