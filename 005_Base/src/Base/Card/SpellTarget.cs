/*
 * Kinds of target a spell can take, numbered from zero in declaration order.
 */
namespace Base.Card
{
    public enum SpellTarget
    {
        Empty,
        Health,
        Scroll,
        Hero,
        Teleport
    }
}
