/*
 * Boss card hooks. They combine the card and hero-attack contracts with steps before destruction
 * and on hero retreat.
 */
using System.Collections.Generic;
using Action;
using Core.Card;

namespace CardStuff.Card
{
    public interface IBossCardBehavior : ICardBehavior, IAttackableByHeroCardBehavior
    {
        IEnumerable<IActionData> OnBeforeDestroy(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
        IEnumerable<IActionData> OnHeroRetreat(IGameOrSimEntity card, IGameOrSimContext context);
    }
}
