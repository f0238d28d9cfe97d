/*
 * Sets game-level flags that end a floor, end a run or move on to the next floor. Each action
 * writes its flag only on a GameContext, so simulations leave these states unchanged.
 * WonFloorAction also swaps the backtrack door for a locked door during a dungeon run that is not
 * on the mezzanine.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using CardStuff.Service;
using CardStuff.Utils;
using Core.Card;

namespace CardStuff.Action {
    /// Marks the floor as won and replaces the backtrack door with a locked door
    public class WonFloorAction : SimpleAction {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            if (context.GameOrSimContext is GameContext g) {
                g.isFloorWon = true;

                IGameState gs = GameStateService.Get();
                // With no game state, or with one that is not a DungeonRunState, only isFloorWon
                // is set.
                if (gs != null) {
                    if (gs is DungeonRunState drs && !drs.OnMezzanine) {
                        // Only the first board card of type Backtrack is replaced; if there is
                        // none, no door is created.
                        IGameOrSimEntity backtrackDoor = context.GameOrSimContext._GetCardsWithCardArea(CardArea.Board).FirstOrDefault(c => (c.GetCardType()) == CardType.Backtrack);
                        if (backtrackDoor != null) {
                            // The location is read before the destroy action is yielded, so it is
                            // still known when the new door is placed there.
                            var backtrackLocation = backtrackDoor.boardLocation.location;
                            yield return new DestroyCardAction(backtrackDoor.iD.value,
                                    DestroyCardReason.Other,
                                    true,
                                    true,
                                    false);
                            // Boss floors get lockedDoor, and any other floor gets lockedWingDoor.
                            if (DungeonRunBuilder.IsBossFloor(drs)) {
                                yield return new CreateCardAtBoardLocationAction(new CardDataID("lockedDoor", 0), backtrackLocation, false, false);
                            } else {
                                yield return new CreateCardAtBoardLocationAction(new CardDataID("lockedWingDoor", 0), backtrackLocation, false, false);
                            }
                        }
                    }
                }
            }
        }
    }

    /// Marks the run as lost and plays the run lost sound
    public class RunLostAction : IActionData {
        public IActionResult Act(ActionExecutionContext context, object payload) {
            if (context.GameOrSimContext is GameContext gc) {
                gc.isRunLost = true;
                // The sound is returned as a follow-up action of the finished result, so it runs
                // after the flag is set.
                return new ActionResultFinished(new TriggerSoundAction("runLost"));
            }

            return ActionResultFinished.Simple;
        }
    }

    /// Moves to the next floor
    public class MoveToNextFloorAction : IActionData {
        public IActionResult Act(ActionExecutionContext context, object payload) {
            context.GameOrSimContext.ContextAware(ga => {
                ga.isMoveToNextFloor = true;
                return true;
            }, sa => {
                // The simulation branch changes nothing.
                return false;
            });

            return ActionResultFinished.Simple;
        }
    }
}
