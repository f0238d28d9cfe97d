/*
 * Adds the highest upgrade level a card behaviour supports.
 */
namespace Core.Card
{
  public interface IUpgradeableCardBehavior: ICardBehavior
  {
    int MaxUpgrade { get; }
  }
}
