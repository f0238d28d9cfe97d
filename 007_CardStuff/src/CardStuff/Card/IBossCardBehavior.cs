/*
 * Hooks for boss cards: extra actions before destruction and on hero retreat, on top of general
 * card and attacked-by-hero behaviour.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
  public interface IBossCardBehavior: ICardBehavior, IAttackableByHeroCardBehavior
  {
    IEnumerable<IActionData> OnBeforeDestroy(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context);
    IEnumerable<IActionData> OnHeroRetreat(IGameOrSimEntity card, IGameOrSimContext context);
  }
}
