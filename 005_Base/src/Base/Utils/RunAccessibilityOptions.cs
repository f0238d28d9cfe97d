namespace Base.Utils
{
    /// <summary>
    /// Per-run easing choices, each a step index (0 = off). Compared by value.
    /// </summary>
    public record RunAccessibilityOptions
    {
        public int LessRegularMonsterAttack { get; set; }
        public int LessRegularMonsterHealth { get; set; }
        public int LessMonstersInDeck { get; set; }
        public int MoreAutoEquipStarterWeaponUses { get; set; }
        public int LessPunishingBacktracking { get; set; }
        public int MoreHeroHealth { get; set; }

        public static RunAccessibilityOptions Default => new RunAccessibilityOptions();
    }
}
