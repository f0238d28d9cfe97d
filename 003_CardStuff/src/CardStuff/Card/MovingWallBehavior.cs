using System.Collections.Generic;
using Action;
using Base.Board;
using Core.Action;

namespace CardStuff.Card
{
    /// <summary>
    /// A wall that pushes itself 3 cells in its direction on each enemy turn.
    /// </summary>
    public abstract class MovingWallBehavior : BasicPropCardBehavior
    {
        protected abstract BoardDirection BoardDirection { get; }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Push 3[/b]";

        public override IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new PushAction(card.iD.value, 3, BoardDirection);
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }
    }
}
