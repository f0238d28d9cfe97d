/*
 * Describes a card's cantrip: whether it is active, what triggers it, where the result goes, and a
 * filter over draw candidates.
 */
using Action;
using Base.Board;
using Core.Card;

namespace Core.Card
{
  public interface ICantrippingCardBehavior
  {
    public enum CantripTrigger
    {
      Interact,
      CastSpell
    }
    
    public enum CantripTarget
    {
      DrawOntoBoard,
      Equip
    }

    bool IsCantripActive();

    CantripTarget GetCantripType();

    CantripTrigger GetCantripTrigger();
    
    bool ApplyDrawFilter(IGameOrSimEntity candidate);
  }
}
