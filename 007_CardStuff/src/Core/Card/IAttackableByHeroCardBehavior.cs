/*
 * Lets a card return actions to run after the hero has attacked it.
 */
using System.Collections.Generic;
using Core.Action;
using Core.Card;
using Action;
using Base.Board;

namespace Core.Card
{
    public interface IAttackableByHeroCardBehavior
    {
        IEnumerable<IActionData> OnAfterGettingAttackedByHero(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
    }
}
