using System.Linq;
using Base.Card;
using CardStuff.Card;
using CardStuff.Nodes;
using Godot;

namespace CardStuff.Scene
{
    /// <summary>
    /// Shows what the last run or training unlocked, then continues to the scene named in
    /// TmpUnlockSceneData.ContinueWithAfterwards. With nothing to show it continues at once.
    /// </summary>
    public class UnlockScene : Control
    {
        public static class TmpUnlockSceneData
        {
            public static string ContinueWithAfterwards = "map";
            public static CardDataID[] UnlockedCards = new CardDataID[0];
            public static (int level, int xp, string heroClass)? HeroXP;
            public static bool TrainingComplete, HigherDifficultyUnlock, ArsenalUnlocked, BestiaryUnlocked;

            /// <summary>
            /// Flag messages come first, in a fixed order and translated, followed by one line per
            /// unlocked card. False flags add nothing, so no flags and no cards give an empty
            /// array.
            /// </summary>
            public static string[] Lines() => new[] {
                TrainingComplete ? "Training complete!" : null,
                HigherDifficultyUnlock ? "New difficulty unlocked!" : null,
                BestiaryUnlocked ? "Bestiary unlocked!" : null,
                ArsenalUnlocked ? "Arsenal unlocked!" : null,
            }.Where(l => l != null).Select(l => TranslationServer.Translate(l))
            .Concat(UnlockedCards.Select(c => TranslationServer.Translate("New card: ") + CardNames.Generate(c)))
            .ToArray();

            public static void Reset()
            {
                ContinueWithAfterwards = "map";
                UnlockedCards = new CardDataID[0];
                HeroXP = null;
                TrainingComplete = HigherDifficultyUnlock = ArsenalUnlocked = BestiaryUnlocked = false;
            }
        }

        public override void _Ready()
        {
            GetNode<Button>("%Continue").Connect("pressed", this, nameof(Continue));
            var lines = TmpUnlockSceneData.Lines();
            var heroXP = TmpUnlockSceneData.HeroXP;
            // Continue is called from _Ready itself, so nothing is shown and the scene changes at
            // once.
            if (lines.Length == 0 && heroXP == null)
            {
                Continue();
                return;
            }
            GetNode<Label>("%Text").Text = string.Join("\n", lines);
            var xpBar = GetNode<HeroXPBarNode>("%HeroXPBar");
            xpBar.Visible = heroXP != null;
            if (heroXP != null)
            {
                // The bar runs from level to level + xp: level 4 with 30 xp gives a base of 4 and
                // a target of 34.
                xpBar.SetBase(heroXP.Value.level);
                xpBar.SetTarget(heroXP.Value.level + heroXP.Value.xp);
                GetNode<Label>("%XPLabel").Text = $"+{heroXP.Value.xp} XP";
            }
            GetNode<Button>("%Continue").GrabFocus();
        }

        public void Continue()
        {
            var next = TmpUnlockSceneData.ContinueWithAfterwards;
            // next is read before Reset, which would set it back to map. Resetting before the
            // change means a later visit starts from the defaults.
            TmpUnlockSceneData.Reset();
            GetTree().ChangeScene($"res://scenes/{next}.tscn");
        }
    }
}
