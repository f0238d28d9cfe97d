/*
 * Attack kinds a card can have, numbered from zero in declaration order.
 */
namespace Base.Card
{
    public enum AttackType
    {
        CloseRange,
        Diagonal,
        Ranged,
        Omni,
        RangedDiagonal,
    }
}
