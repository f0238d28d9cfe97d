/*
 * Checks the options against fresh user directories. On the first run the language comes from
 * LC_ALL, the fullscreen checkbox saves its state and shows it on reopening, and a click on the
 * music slider stores a volume in decibels. Project() walks up from the test binary to
 * project.godot.
 */
using System;
using System.IO;
using CardStuff.Scene;
using CardStuff.Utils;
using Godot;
using Xunit;

namespace CardStuff.Tests.Scenes
{
    [Collection("ContextIDCreator")]
    public class OptionsTests
    {
        static string Project()
        {
            var dir = AppContext.BaseDirectory;
            while (!global::System.IO.File.Exists(Path.Combine(dir, "project.godot"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        static string NewUserDir() => Path.Combine(Path.GetTempPath(), "cardstuff-options-" + Guid.NewGuid().ToString("N"));

        [Theory]
        [InlineData("ja_JP.UTF-8", "ja")]
        [InlineData("de_DE.UTF-8", "en")]
        public void FirstRunTakesTheLanguageFromTheLocale(string locale, string language)
        {
            // LC_ALL is restored in finally so later tests see the earlier locale.
            var old = Environment.GetEnvironmentVariable("LC_ALL");
            try
            {
                Environment.SetEnvironmentVariable("LC_ALL", locale);
                var user = NewUserDir();
                // With a new user directory no options file exists yet, so the first tick writes
                // options_3.json with the language taken from the locale: ja_JP gives ja, while
                // de_DE ends up as en.
                new GameHost(Project(), user).Run("tick 1");
                Assert.Contains("\"Language\": \"" + language + "\"", global::System.IO.File.ReadAllText(Path.Combine(user, "options_3.json")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LC_ALL", old);
            }
        }

        static CheckBox OpenFullscreenBox()
        {
            // Maps the options scene path to OptionsScene so a bare SceneTree can load it without
            // the host; each call builds a new tree, so the box shows the state read from the
            // saved options.
            SceneTree.SceneTable["res://scenes/options.tscn"] = typeof(OptionsScene);
            var tree = new SceneTree();
            tree.ChangeScene("res://scenes/options.tscn");
            tree.Init();
            return tree.CurrentScene.GetNode<CheckBox>("%CheckboxFullscreen");
        }

        [Fact]
        public void FullscreenToggleIsSavedAndShownOnOpen()
        {
            OS.UserDataDir = NewUserDir();
            // Fullscreen is saved as off first, so the box starts unpressed.
            OptionsService.Set(OptionsService.GetOrDefault().SetFullscreen(false));
            var box = OpenFullscreenBox();
            Assert.False(box.Pressed);

            // A ui_accept press then release is sent to the box and toggles it once. The saved
            // option, the window and a newly opened options scene must all then show fullscreen.
            foreach (var down in new[] { true, false }) box.GetTree().Root.Input(new InputEventAction { Action = "ui_accept", Pressed = down }, box);
            Assert.True(OptionsPersistence.LoadOrDefault().Fullscreen);
            Assert.True(OS.WindowFullscreen);
            Assert.True(OpenFullscreenBox().Pressed);
        }

        [Fact]
        public void ClickOnTheMusicSliderSavesTheVolumeOfThatPosition()
        {
            var host = new GameHost(Project(), NewUserDir());
            // Back leaves Options after the click; the stored value must match Linear2Db(0.5),
            // about -6.02 dB, to three decimal places.
            foreach (var command in new[] { "tick 5", "press Options", "tick 3", "click SliderMusicVolume", "press BackButton" }) host.Run(command);
            // The host clicks at the slider's centre: half its range.
            Assert.Equal(GD.Linear2Db(0.5f), OptionsPersistence.LoadOrDefault().MusicVolumeDB, 3);
        }
    }
}
