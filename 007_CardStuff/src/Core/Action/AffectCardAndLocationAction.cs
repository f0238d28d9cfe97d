/*
 * Expands into follow-up actions for one board location: the location entity gets one generated
 * action, and each card there that passes the flip check and the filter gets another. The location
 * action comes first, then the card actions in query order.
 */
using System;
using System.Collections.Generic;
using Godot;
using System.Linq;
using Action;

namespace Core.Action {

public class AffectCardAndLocationAction : SimpleAction {

    readonly global::Base.Board.BoardLocation targetLocation;
    readonly Func<IGameOrSimEntity, bool> filter;
    readonly Func<IGameOrSimEntity, IActionData> affectAction;
    readonly Func<IGameOrSimEntity, IActionData> affectLocationAction;
    readonly bool requiresFlippedCard;
    readonly bool affectLocationWhenFiltered;

    public AffectCardAndLocationAction(
        global::Base.Board.BoardLocation targetLocation,
        bool affectLocationWhenFiltered,
        Func<IGameOrSimEntity, bool> filter,
        Func<IGameOrSimEntity, IActionData> affectCardAction,
        Func<IGameOrSimEntity, IActionData> affectLocationAction,
        bool requiresFlippedCard = true) {
        this.targetLocation = targetLocation;
        this.filter = filter;
        this.affectAction = affectCardAction;
        this.affectLocationAction = affectLocationAction;
        this.requiresFlippedCard = requiresFlippedCard;
        this.affectLocationWhenFiltered = affectLocationWhenFiltered;
    }


    public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
        // Where is deferred, so the query runs again for Any and again for the foreach, and the
        // filter can be called more than once per card. When requiresFlippedCard is false, flip
        // state is ignored.
        IEnumerable<IGameOrSimEntity> targets = context.GameOrSimContext._GetCardsWithBoardLocation(targetLocation).
            Where(target => (!requiresFlippedCard || target.isCardFlipped) && filter.Invoke(target));

        IGameOrSimEntity affectingLocationEntity = context.GameOrSimContext._GetBoardLocationEntity(this.targetLocation);

        // If affectLocationWhenFiltered is set, the location is affected even when no card
        // matches; otherwise it is affected only when at least one card passed.
        if (affectLocationWhenFiltered || targets.Any()) {
            yield return affectLocationAction.Invoke(affectingLocationEntity);
        }

        foreach (IGameOrSimEntity target in targets) {
            yield return affectAction.Invoke(target);
        }
    }

}
}
