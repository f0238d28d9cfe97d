/*
 * Pushes a board card one slot at a time in one direction until it leaves the board, meets an
 * occupied slot or has taken six steps. Before moving, it turns the target face-up and stops with
 * an immune animation for push-immune cards. It also lets each active push-to-sleep buff try to
 * put an enemy target to sleep. After stopping, it bops the target, hurts it and any blocking
 * cards by the strength, and then pushes each blocker with a new nested PushAction, so a push
 * travels along a line of cards.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Card;
using Core.Utils;
using Godot;

namespace Core.Action
{
    public class PushAction : SimpleAction
    {
        private readonly EntityID targetID;
        private readonly BoardDirection direction;
        /// <summary>
        /// Used both as the damage dealt when the slide stops and as the amount passed to the sleep
        /// attempt.
        /// </summary>
        public readonly int strength;

        public PushAction(EntityID targetID, int strength, BoardDirection direction)
        {
            this.targetID = targetID;
            this.strength = strength;
            this.direction = direction;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            if (target != null && target.hasBoardLocation)
            {
                if (!target.hasID)
                {
                    yield break;
                }

                // The target is revealed even when it then turns out to be immune.
                if (!target.isCardFlipped)
                {
                    yield return new FlipCardAction(target.iD.value, true);
                }

                if (target.hasImmunityToPush)
                {
                    yield return new TriggerAnimationAction(targetID, new AnimationTrigger("immune"));
                    yield return new DelayAction(30);
                    yield break;
                }

                // Runs once per active buff of this type, so two such buffs make two sleep
                // attempts. Each attempt activates the buff's source card around it.
                foreach (var b in context.GameOrSimContext.FilterBuffs<PushingAppliesSleepBuff>())
                {
                    if (target.hasID && target.isEnemy)
                    {
                        yield return new ActivateCardAction(b.Source, true);
                        yield return new TrySleepAction(target.iD.value, strength);
                        yield return new DelayAction(20);
                        yield return new DeactivateCardAction(b.Source);
                    }
                }

                var curLocation = target.boardLocation.location;
                // Caps the slide at six steps. If the cap is reached, atToLocation holds the cards
                // of the last slot that was free, which is an empty list, so nothing is hurt or
                // pushed there.
                int maxPushes = 6;
                List<IGameOrSimEntity> atToLocation;
                int i = 0;
                do
                {
                    var toLocation = curLocation + direction;
                    // Leaving the board hands off to OnPushOffBoardAction and skips the bop and
                    // all damage.
                    if (!BoardUtils.IsValid(toLocation))
                    {
                        yield return new OnPushOffBoardAction(target.iD.value, direction);
                        yield break;
                    }

                    // If two free slots come before an occupied one, the loop moves twice and then
                    // breaks with atToLocation holding the cards in the blocking slot.
                    atToLocation = context.GameOrSimContext._GetCardsWithBoardLocation(toLocation).ToList();
                    if (atToLocation.Any())
                    {
                        break;
                    }

                    // Each step is yielded as a separate board move tagged with the Pushed reason.
                    yield return new MoveCardOnBoardAction(target.iD.value, toLocation, MoveReason.Pushed);
                    curLocation = toLocation;
                    i++;
                } while (i < maxPushes);

                // Blocking cards are revealed before the bop and the damage.
                foreach (var c in atToLocation)
                {
                    if (!c.isCardFlipped)
                    {
                        yield return new FlipCardAction(c.iD.value, true);
                    }
                }

                yield return new SmallBopAction(target.iD.value, direction);

                // The target takes damage only if it has health and is face-up at this point.
                if (target.hasHealth && target.isCardFlipped)
                {
                    yield return new HurtTargetAction(target.iD.value, strength, HurtSource.Push);
                }

                foreach (var targetAtLocation in atToLocation)
                {
                    if (targetAtLocation.hasHealth && targetAtLocation.isCardFlipped)
                    {
                        yield return new HurtTargetAction(targetAtLocation.iD.value, strength, HurtSource.Push);
                    }

                    if (targetAtLocation.hasID)
                    {
                        // The blocker is pushed in the same direction with the same strength. It
                        // is hurt above and again when its own push stops, so each blocker in a
                        // chain can be hit twice.
                        yield return new PushAction(targetAtLocation.iD.value, strength, direction);
                    }
                }

                // The closing 15-tick pause comes after the nested pushes have been yielded.
                yield return new DelayAction(15);
            }
        }
    }
}
