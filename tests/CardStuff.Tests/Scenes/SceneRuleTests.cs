/*
 * Builds bare scene trees for single scenes, mapping each scene path to its node type, and checks
 * rules those scenes keep. It covers volume sliders shown in percent and stored in decibels,
 * level-text parsing, the unlock screen's continue and reset, and which map targets show as
 * progress is saved. Start registers the path, changes scene and initializes the tree, in that
 * order.
 */
using System;
using System.IO;
using System.Linq;
using Base.Card;
using CardStuff.Nodes;
using CardStuff.Scene;
using CardStuff.Service;
using CardStuff.Utils;
using Godot;
using Xunit;

namespace CardStuff.Tests.Scenes
{
    [Collection("ContextIDCreator")]
    public class SceneRuleTests
    {
        static SceneTree Start<T>(string path) where T : Node
        {
            // Registered before ChangeScene so the path resolves to T.
            SceneTree.SceneTable[path] = typeof(T);
            var tree = new SceneTree();
            tree.ChangeScene(path);
            tree.Init();
            return tree;
        }

        [Fact]
        public void OptionsSlidersShowPercentAndStoreDecibels()
        {
            OS.UserDataDir = Path.Combine(Path.GetTempPath(), "cardstuff-scenes-" + Guid.NewGuid());
            // Half the linear volume, about -6.02 dB, shows as 50 on the slider; setting 25 stores
            // about -12.04 dB (20·log10(0.25)) in both the live options and the saved file.
            OptionsService.Set(OptionsService.GetOrDefault().SetMusicVolumeDB(GD.Linear2Db(0.5f)));
            var slider = Start<OptionsScene>("res://scenes/options.tscn").CurrentScene.GetNode<Slider>("%SliderMusicVolume");
            Assert.Equal(50, slider.Value, 1);

            slider.Value = 25;
            Assert.Equal(-12.04f, OptionsService.GetOrDefault().MusicVolumeDB, 1);
            Assert.Equal(-12.04f, OptionsPersistence.LoadOrDefault().MusicVolumeDB, 1);
        }

        [Fact]
        public void LevelContentParsesFromTextOrShareLinkAndRejectsBadLayouts()
        {
            // A level is 25 cells joined by semicolons, with empty cells as empty strings; cells 0
            // and 12 hold cards, and cell 1 parses to the default CardDataID.
            var cells = Enumerable.Repeat("", 25).ToArray();
            cells[0] = "hammer0";
            cells[12] = "knife0";
            var text = string.Join(";", cells);

            var parsed = LeveleditorScene.ParseLevelContentFromString(text);
            Assert.Equal(new CardDataID("hammer", 0), parsed[0]);
            Assert.Equal(new CardDataID("knife", 0), parsed[12]);
            Assert.Equal(new CardDataID(), parsed[1]);
            // The same text inside a share link, between custom= and the next &, parses to the
            // same cells.
            Assert.Equal(parsed, LeveleditorScene.ParseLevelContentFromString("https://x.example/?custom=" + text + "&"));

            // Only 24 cells, or an unknown card id, make the parse return null.
            Assert.Null(LeveleditorScene.ParseLevelContentFromString(string.Join(";", cells.Skip(1))));
            cells[3] = "noSuchCard0";
            Assert.Null(LeveleditorScene.ParseLevelContentFromString(string.Join(";", cells)));
        }

        [Fact]
        public void UnlockSceneListsUnlocksThenContinuesAndResets()
        {
            // The static TmpUnlockSceneData is set before the scene starts; after Continue it must
            // hold map and false again, so it carries no state into the next test.
            UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "unlock_test_next";
            UnlockScene.TmpUnlockSceneData.BestiaryUnlocked = true;
            // The next scene is registered as a plain Control so Continue has a scene to change
            // to.
            SceneTree.SceneTable["res://scenes/unlock_test_next.tscn"] = typeof(Control);
            var tree = Start<UnlockScene>("res://scenes/unlock.tscn");
            tree.Iteration(1 / 60f);
            Assert.IsType<UnlockScene>(tree.CurrentScene);
            Assert.Contains("Bestiary unlocked!", tree.CurrentScene.GetNode<Label>("%Text").Text);

            tree.CurrentScene.GetNode<Button>("%Continue").EmitSignal("pressed");
            tree.Iteration(1 / 60f);
            Assert.IsNotType<UnlockScene>(tree.CurrentScene);
            Assert.Equal("map", UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards);
            Assert.False(UnlockScene.TmpUnlockSceneData.BestiaryUnlocked);
        }
        [Fact]
        public void MapShowsTargetsOnceUnlocked()
        {
            OS.UserDataDir = Path.Combine(Path.GetTempPath(), "cardstuff-scenes-" + Guid.NewGuid());
            global::System.IO.Directory.CreateDirectory(Path.Combine(OS.UserDataDir, "s0"));
            // A fresh save directory with an s0 folder, and castle as the target just left: with
            // nothing beaten, only paltryTower and castle show their headers.
            TmpMapSceneData.ComingFromTargetID = "castle";
            var map = Start<MapScene>("res://scenes/map.tscn").CurrentScene;
            bool Shown(string target) => map.GetNode<Control>("%" + target).GetNode<HeaderFancyNode>("Header").Visible;
            Assert.True(Shown("paltryTower") && Shown("castle"));
            Assert.False(Shown("gatheringTower") || Shown("bestiary"));
            // The first map is freed before the next tree is started.
            map.Free();

            // Beating the knight's paltryTower at index 0 reveals gatheringTower and the bestiary
            // but not darkTower.
            MetaSaveSystem.Save(MetaSaveSystem.LoadOrDefault().AddBeatTarget("knight", "paltryTower", 0));
            map = Start<MapScene>("res://scenes/map.tscn").CurrentScene;
            Assert.True(Shown("gatheringTower") && Shown("bestiary"));
            Assert.False(Shown("darkTower"));
            map.Free();
        }
    }
}
