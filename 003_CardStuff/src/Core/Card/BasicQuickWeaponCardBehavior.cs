namespace Core.Card
{
    /// <summary>
    /// Base for weapons that attack quickly.
    /// </summary>
    public abstract class BasicQuickWeaponCardBehavior : BasicWeaponCardBehavior
    {
        public override bool IsQuickAttack => true;
    }
}
