/*
 * Runs scripted commands against the shared host from TrainingTests and checks what scenes expose:
 * which controls can be pressed, what show lists, and what a press saves. The tests treat an empty
 * answer from Run as a command that went through, and "no control X" as X not being pressable.
 */
using CardStuff.Service;
using CardStuff.Tests.Cards;
using CardStuff.Utils;
using Xunit;

namespace HostTests
{
    /// <summary>
    /// What the scene files hold and the host stands in for: popups' controls, child nodes' scripts, button rows.
    /// </summary>
    [Collection("ContextIDCreator")]
    public class SceneFileTests
    {
        [Fact]
        public void CardFocusFromTheLibraryStaysOpen()
        {
            var host = TrainingTests.Host();
            // Errors is shared across tests, so it is cleared first to hold only what this
            // focus-and-close sequence raises.
            TrainingTests.Errors.Clear();
            host.Run("press CardLibrary");
            host.Run("tick 5");
            Assert.Equal("", host.Run("click GearCardsKnight/CardGrid/CardNode"));
            // The long tick lets the focused card open before CloseButton is pressed; afterwards
            // the scene must still be the library.
            host.Run("tick 900");
            host.Run("press CloseButton");
            host.Run("tick 300");
            Assert.Empty(TrainingTests.Errors);
            Assert.Contains("scene: CardLibraryScene", host.Run("show"));
        }

        [Fact]
        public void HiddenPopupsControlsCantBePressed()
        {
            var host = TrainingTests.Host();
            host.Run("press Play");
            host.Run("tick 10");
            host.Run("press Training");
            host.Run("tick 10");
            // The training popup's YesButton is hidden here, so the host refuses it and the scene
            // stays on the cellar.
            Assert.Equal("no control YesButton\n", host.Run("press YesButton"));
            host.Run("tick 30");
            Assert.Contains("scene: TrainingCellarScene", host.Run("show"));
        }

        [Fact]
        public void InGameMenuButtonsShowAndWorkOnlyWithTheMenuOpen()
        {
            var host = TrainingTests.Host();
            TrainingTests.Open(host, new PuzzleGameState("tutorialKnightA", 0, "knight"), "basic training");
            Assert.DoesNotContain("Surrender", host.Run("show"));
            // Surrender can be pressed only while the menu is open; ui_cancel closes the menu
            // again.
            Assert.Equal("no control Surrender\n", host.Run("press Surrender"));
            host.Run("press MenuButton");
            Assert.Contains("Surrender: [Surrender]", host.Run("show"));
            host.Run("action ui_cancel");
            Assert.DoesNotContain("Surrender", host.Run("show"));
            host.Run("press MenuButton");
            Assert.Equal("", host.Run("press Surrender"));
            host.Run("tick 60");
            // Within the 60 ticks after Surrender, the hero's health is at zero or below.
            Assert.True(Contexts.sharedInstance.game.heroEntity.health.value <= 0);
        }

        [Fact]
        public void UnlockTowersMarksTheKnightsAndRoguesTowersOnly()
        {
            var host = TrainingTests.Host();
            host.Run("press Options");
            host.Run("tick 5");
            host.Run("press UnlockContentButton");
            // Afterwards only the knight's and the rogue's paltryTower count as beaten at index 0;
            // the mage's stays unbeaten.
            Assert.Equal("", host.Run("press UnlockTowersButton"));
            var meta = MetaSaveSystem.LoadOrDefault();
            Assert.True(meta.IsBeat("knight", "paltryTower", 0) && meta.IsBeat("rogue", "paltryTower", 0));
            Assert.False(meta.IsBeat("mage", "paltryTower", 0));
        }

        [Fact]
        public void AccessibilityHeroHealthGivesTheRunMoreHP()
        {
            var host = TrainingTests.Host();
            // The commands run in order, and the ticks give each scene time to load before its
            // button is pressed.
            foreach (var command in new[] { "press Play", "tick 10", "press Embark", "tick 10", "press NoButton", "tick 400", "press DifficultyDownButton", "tick 5" })
                host.Run(command);
            Assert.Contains("HeroHealth0: [x] HeroHealth0", host.Run("show"));
            host.Run("press HeroHealth1");
            host.Run("press CloseButton");
            host.Run("tick 30");
            host.Run("press Embark");
            host.Run("tick 900");
            host.Run("press CloseButton");
            host.Run("tick 300");
            // HeroHealth1, chosen over the default HeroHealth0, must add 6 to the knight's base
            // health: a base of 30 would give MaxHealth 36.
            Assert.Equal(GameStateService.GetHeroBaseHealthForTowers("knight") + 6, GameStateService._GetDungeonRunOrDefault().MaxHealth);
        }
    }
}
