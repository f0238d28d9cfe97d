/*
 * Exposes one flag marking a card as Final.
 */
namespace Core.Card
{
    public interface IFinalCardBehavior
    {
        bool IsFinal { get; }
    }
}
