using Base.Card;

namespace CardStuff.Card
{
    // Card behaviours the code names but the repository doesn't hold. Only the names and the members
    // the callers read are declared; nothing creates them and the catalogue doesn't list them.
    public static class SoaringShieldsBehavior
    {
        public static int Multiplier(int quality) => quality + 2;
    }
}
