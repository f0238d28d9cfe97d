/*
 * Cantrip contract: an activity flag, a target (draw onto the board or equip), a trigger (interact
 * or spell cast), and a filter on draw candidates.
 */
namespace CardStuff.Card
{
    public interface ICantrippingCardBehavior
    {
        bool IsCantripActive();
        CantripTarget GetCantripType();
        CantripTrigger GetCantripTrigger();
        bool ApplyDrawFilter(IGameOrSimEntity candidate);
        
        public enum CantripTarget
        {
            DrawOntoBoard,
            Equip
        }
        
        public enum CantripTrigger
        {
            Interact,
            CastSpell
        }
    }
}
