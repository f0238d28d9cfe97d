/*
 * Gives a card's Sticky value as an integer from its entity and context.
 */
namespace Core.Card
{
  public interface IStickyCardBehavior
  {
    int Sticky(IGameOrSimEntity card, IGameOrSimContext context);
  }
}
