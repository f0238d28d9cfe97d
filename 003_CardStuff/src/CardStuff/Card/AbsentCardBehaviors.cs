using Base.Card;

namespace CardStuff.Card
{
    // Card behaviours the code names but the repository doesn't hold. Only the names and the members
    // the callers read are declared; nothing creates them and the catalogue doesn't list them. A boss
    // without a class has no phases.
    public class ProtectorCardBehavior
    {
        public bool WouldTakeDamageInstead(IGameOrSimEntity protector, IGameOrSimEntity target, IGameOrSimContext context) => false;

        public global::System.Collections.Generic.IEnumerable<global::Action.IActionData> TakeDamageInstead(IGameOrSimEntity protector, IGameOrSimEntity target,
            IGameOrSimContext context, int damage, Core.Action.HurtSource source, Core.Action.HurtType hurtType, bool ignoreArmor)
        {
            yield break;
        }
    }

    public static class SoaringShieldsBehavior
    {
        public static int Multiplier(int quality) => quality + 2;
    }

    public static class StyxBehavior { public const int NumPhasesStatic = 0; }
    public static class AvoozlBaseBehavior { public const int NumPhasesStatic = 0; }
    public static class CoelescusCardBehavior { public const int NumPhasesStatic = 0; }
    public static class RahotepBehavior { public const int NumPhasesStatic = 0; }
    public static class BansheeCardBehavior { public const int NumPhasesStatic = 0; }
}
