/*
 * A single hook returning the actions to run after the hero attacks a card.
 */
using System.Collections.Generic;
using Action;

namespace Core.Card
{
    public interface IAttackableByHeroCardBehavior
    {
        IEnumerable<IActionData> OnAfterGettingAttackedByHero(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
    }
}
