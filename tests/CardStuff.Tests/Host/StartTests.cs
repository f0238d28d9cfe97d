/*
 * Starts the host from the project root, found by walking up to project.godot, with a fresh
 * temporary user directory, and checks that show lists the main menu with its Play, Options,
 * CardLibrary and Credits buttons.
 */
using System;
using System.IO;
using Xunit;

namespace HostTests
{
    [Collection("ContextIDCreator")]
    public class StartTests
    {
        [Fact]
        public void StartReachesTheMainMenuWithItsButtons()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "project.godot"))) dir = Path.GetDirectoryName(dir);
            var user = Path.Combine(Path.GetTempPath(), "cardstuff-start-" + Guid.NewGuid().ToString("N"));
            var host = new GameHost(dir, user);
            host.Run("tick 5");
            var shown = host.Run("show");
            Assert.Contains("scene: MainMenuScene", shown);
            foreach (var button in new[] { "Play", "Options", "CardLibrary", "Credits" }) Assert.Contains(button + ": [", shown);
        }
    }
}
