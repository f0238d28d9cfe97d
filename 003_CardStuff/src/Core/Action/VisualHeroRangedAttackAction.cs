/*
 * Plays the hero's ranged attack as card moves, only in the live GameContext; elsewhere it yields
 * nothing and the attack factory is never called. The hero starts from its current screen
 * position. It plays the attack sound, moves a capped distance toward the target, and holds there.
 * It then runs the attack built by the factory in parallel with the move back to the start.
 */
using System;
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Godot;

namespace Core.Action {
    public class VisualHeroRangedAttackAction : SimpleAction {
        private readonly EntityID heroID;
        private readonly EntityID targetID;
        /// <summary>
        /// A factory rather than a ready action; it is invoked only once the return phase is
        /// reached, after the forward move has finished.
        /// </summary>
        private readonly Func<IActionData> wrappedAttackActionF;

        public VisualHeroRangedAttackAction(EntityID heroID, EntityID targetID,
            Func<IActionData> wrappedAttackActionF) {
            this.heroID              = heroID;
            this.targetID            = targetID;
            this.wrappedAttackActionF = wrappedAttackActionF;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            if (context.GameOrSimContext is GameContext gameContext) {
                var hero   = gameContext.GetEntityWithID(heroID);
                var target = gameContext.GetEntityWithID(targetID);

                var targetLocationEntityID = context.GameOrSimContext._GetBoardLocationEntity(target.boardLocation
                    .location).iD.value;

                // Uses the hero's current position component rather than a position computed from
                // its board location, as the melee version does.
                var originPosition = hero.position.value;

                var initialState = new MoveState(originPosition, 0, 0, 1);

                var targetBoardDistance = BoardUtils.GetVectorDistance(hero.boardLocation.location,
                    target.boardLocation.location);

                var targetScreenDelta =
                    targetBoardDistance.LimitLength()
                    * (Invariants.CardMarginScreen + Invariants.CardSizeScreen) / 2;

                // Chooses the sign of the third MoveState argument from whether the target lies
                // within 90 degrees of the right-hand direction.
                var targetMirror = Mathf.Abs(targetBoardDistance.AngleTo(new Vector2(1, 0.001f))) <= Mathf.Pi / 2;

                var targetState = new MoveState(originPosition + targetScreenDelta,
                    0, targetMirror ? 0.5f : -0.5f, 1);

                yield return new TriggerSoundAction("heroAttack");

                yield return AnimationUtils.StartAnimationAndWaitUntilFinished(hero, initialState,
                    targetState,
                    new FixedInterpolation(30,
                        EasingFunction.EaseInOutBackD),
                    CardMoveComponent.MoveName.Combat, context.GameOrSimContext.IngameTick);
                // Start and end are both targetState, so the hero holds the forward pose until the
                // return move begins.
                AnimationUtils.StartAnimation(hero, targetState, targetState, new InfiniteInterpolation(),
                    CardMoveComponent.MoveName.Combat, context.GameOrSimContext.IngameTick);

                yield return new ParallelAction(
                    wrappedAttackActionF.Invoke(),
                    AnimationUtils.StartAnimationAndWaitUntilFinished(hero, targetState, initialState,
                        new FixedInterpolation(30,
                            EasingFunction.EaseOutQuad),
                        CardMoveComponent.MoveName.Combat,
                        context.GameOrSimContext.IngameTick)
                );
            }
        }
    }
}
