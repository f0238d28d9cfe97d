/*
 * Turns one board location into follow-up actions for that location and for the cards on it. Act
 * looks up the cards at the location, keeps those that pass the flip requirement and the caller's
 * filter, and then yields the location's action before one action for each kept card. The location
 * action is produced only when at least one card passes, or when affectLocationWhenFiltered forces
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;

namespace Core.Action
{
    public class AffectCardAndLocationAction : SimpleAction
    {
        private readonly Base.Board.BoardLocation targetLocation;
        private readonly Func<IGameOrSimEntity, bool> filter;
        private readonly Func<IGameOrSimEntity, IActionData> affectAction;
        private readonly Func<IGameOrSimEntity, IActionData> affectLocationAction;
        private readonly bool requiresFlippedCard;
        
        /// <summary>
        /// When true, the location action is yielded even if no card passes the filter.
        /// </summary>
        private readonly bool affectLocationWhenFiltered;

        public AffectCardAndLocationAction(Base.Board.BoardLocation targetLocation, bool affectLocationWhenFiltered, Func<IGameOrSimEntity, bool> filter, Func<IGameOrSimEntity, IActionData> affectCardAction, Func<IGameOrSimEntity, IActionData> affectLocationAction, bool requiresFlippedCard = true)
        {
            this.targetLocation = targetLocation;
            this.filter = filter;
            this.affectAction = affectCardAction;
            this.affectLocationAction = affectLocationAction;
            this.requiresFlippedCard = requiresFlippedCard;
            this.affectLocationWhenFiltered = affectLocationWhenFiltered;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // This is a deferred query, so Any() and the foreach each run it again against the
            // board as it stands at that moment.
            var targets = context.GameOrSimContext._GetCardsWithBoardLocation(targetLocation).Where(target =>
                (!requiresFlippedCard || target.isCardFlipped) && filter(target));

            var location = context.GameOrSimContext._GetBoardLocationEntity(targetLocation);
            
            // Example: with no passing cards and the flag false, Act yields nothing at all.
            if (affectLocationWhenFiltered || targets.Any())
            {
                yield return affectLocationAction(location);
            }
            
            foreach (var target in targets)
            {
                yield return affectAction(target);
            }
        }
    }
}
