/*
 * Two sins that differ only in the HP they cost. On pickup the hero is hurt for HPLoss with source
 * Sin. The base class's board-removal steps then run with reason Replace.
 */
using System.Collections.Generic;
using Action;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Atoning for this sin costs HP; the sin then leaves the board.
    /// </summary>
    public class RashnessCardBehavior : BasicSinCardBehavior
    {
        protected virtual int HPLoss => 1;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => $"Lose [b]{HPLoss} HP[/b]";

        protected override IEnumerable<IActionData> OnPickup(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new HurtTargetAction(hero.iD.value, HPLoss, HurtSource.Sin, HurtType.Regular, true);
            foreach (var action in OnTryToRemoveFromBoard(card, context, RemoveFromBoardReason.Replace))
                yield return action;
        }
    }

    public class OriginalSinCardBehavior : RashnessCardBehavior
    {
        /// <summary>
        /// The description reads the same property as the damage, so overriding HPLoss changes both
        /// at once; here the value is 2 instead of 1.
        /// </summary>
        protected override int HPLoss => 2;
    }
}
