/*
 * Lets a card react when its HP reaches zero, given the HurtType involved.
 */
using System.Collections.Generic;
using Action;
using Core.Action;
using Core.Card;

namespace Core.Card
{
  public interface ICardBehaviorWithHP
  {
    IEnumerable<IActionData> OnHPReducedToZero(IGameOrSimEntity card, HurtType hurtType, IGameOrSimContext context);
  }
}
