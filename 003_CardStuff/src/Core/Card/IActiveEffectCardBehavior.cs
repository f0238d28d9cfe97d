namespace Core.Card
{
    /// <summary>
    /// Marks cards whose effect is active while they are in play; the card shows an indicator.
    /// </summary>
    public interface IActiveEffectCardBehavior
    {
    }

    public interface IIsComplexCard
    {
    }
}
