using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using APIBase;
using APIBase.DTO;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Nodes;
using CardStuff.Scene;
using CardStuff.Service;
using CardStuff.Tests.Cards;
using CardStuff.Utils;
using Godot;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Xunit;

namespace CardStuff.Tests.Scenes
{
    // Jobs behind the edition, platform and purchase checks, each begun behind its check.
    [Collection("ContextIDCreator")]
    public class CheckedJobsTests : IDisposable
    {
        // Each test starts its host in its body: the tree takes the thread's synchronization context.
        GameHost host;
        LevelServer server;

        public void Dispose()
        {
            server?.Stop();
            Environment.SetEnvironmentVariable("LEVELS_API_URL", null);
            MyContextsExtensions.TeardownContextsOnly();
        }

        // The level server on a free loopback port, the game pointed at it.
        void Serve()
        {
            (server, var port) = CardStuff.Tests.Levels.LevelSharingTests.StartServer();
            Environment.SetEnvironmentVariable("LEVELS_API_URL", "http://127.0.0.1:" + port);
        }

        T Wait<T>(Task<T> task)
        {
            while (!task.IsCompleted) host.Run("tick 1");
            return task.Result;
        }

        LevelResponse[] Levels() => Wait(new APIClient().GetLevels(host.Tree.Root, LevelSortOrder.CreationDate));

        static CardDataID[] Level()
        {
            var cards = new CardDataID[25];
            cards[0] = new CardDataID("knight");
            cards[12] = new CardDataID("packRat");
            return cards;
        }

        void Open(string scene)
        {
            host.Tree.ChangeScene("res://scenes/" + scene + ".tscn");
            host.Run("tick 10");
        }

        // ModAutoloader loads mods on Windows only: ModLoader.Load is called as it calls it.
        [Fact]
        public void ModInUserModsRegistersItsCard()
        {
            host = TrainingTests.Host();
            const string source = @"public class M : Core.Utils.IModMain { public string Version => ""1.2"";
                public void Register(Core.Utils.IModRegister r) => r.AddCard(new CardStuff.Card.CardDefinition(
                    new Base.Card.CardDataID(""modRat""), ""Mod Rat"", new Core.Card.PackRatCardBehavior())); }";
            var refs = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.Location != "").Select(a => MetadataReference.CreateFromFile(a.Location));
            var dll = ProjectSettings.GlobalizePath("user://mods/ratMod.dll");
            global::System.IO.Directory.CreateDirectory(Path.GetDirectoryName(dll));
            Assert.True(CSharpCompilation.Create("ratMod", new[] { CSharpSyntaxTree.ParseText(source) }, refs,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary)).Emit(dll).Success);
            try
            {
                ModLoader.Load(host.Tree.Root.GetNode("ModAutoloader"));
                Assert.Equal("Mod Rat", CardRepository.EnemyCards[new CardDataID("modRat")].Item2);
                Assert.Contains("modRat", CardRepository.ModCards);
                Assert.Contains(ModLoader.LoadedMods, m => m.Name == "ratMod" && m.Version == "1.2");
            }
            finally
            {
                CardRepository.UnregisterCard("modRat");
                ModLoader.LoadedMods.Clear();
            }
        }

        // The tax collector is on the map in the in-app-purchase edition only: its scene is opened directly.
        [Fact]
        public void TaxCollectorDeniesAnUnpaidPurchase()
        {
            host = TrainingTests.Host();
            var unlocked = MetaSaveSystem.LoadOrDefault().UnlockedTargets.SelectMany(t => t.Value).ToList();
            Open("tax_collector");
            for (var frame = 0; frame < 3000 && !host.Tree.CurrentScene.GetNode<Control>("%BuyWrapper").Visible; frame++) host.Run("tick 1");
            host.Run("press Buy");
            host.Run("tick 20");
            Assert.Contains("Permission denied!", host.Tree.CurrentScene.GetNode("%SpeechBubbles").GetChildren().OfType<SpeechbubbleNode>().Select(b => b.Text));
            Assert.False(IAPManager.HasBought(IAPManager.UnlockItemID));
            Assert.Equal(unlocked, MetaSaveSystem.LoadOrDefault().UnlockedTargets.SelectMany(t => t.Value));
        }

        // The level browser opens from the main menu only where the level editor is allowed.
        [Fact]
        public void LevelBrowserListsTheServersLevelsAndPlaysOne()
        {
            host = TrainingTests.Host();
            Serve();
            Assert.True(Wait(new APIClient().SubmitLevel(host.Tree.Root, Level(), "Crypt of rats", new BoardLocation[0], MetaSaveSystem.LoadOrDefault())));
            Open("level_browser");
            Assert.Contains("LevelName: Crypt of rats", host.Run("show"));
            host.Run("press PlayButton");
            host.Run("tick 300");
            Assert.IsType<IngameScene>(host.Tree.CurrentScene);
            Assert.Equal(Levels().Single().Id, ((PlayCustomLevelGameState)GameStateService.Get()).ReleasedLevelID);
            Assert.Equal(1, Levels().Single().Attempts);
        }

        // A won level of one's own returns to the level editor, which asks to submit it.
        [Fact]
        public void LevelSubmitPopupSendsTheLevel()
        {
            host = TrainingTests.Host();
            Serve();
            GameStateService.SetLevel(new PlayCustomLevelGameState(Level(), "knight", "Crypt of rats", null));
            TmpLeveleditorSceneData.AskForSubmission = true;
            Open("leveleditor");
            host.Run("press YesButton");
            host.Run("tick 10");
            Assert.IsType<LevelBrowserScene>(host.Tree.CurrentScene);
            Assert.Equal("Crypt of rats", Encodings.DecodeLevelName(Levels().Single().NameBase64));
        }

        // The level editor opens from the level browser's Create: a click on a tile opens the card selector, a card
        // picked there stands on that tile and is selected; Play wants one hero on the board. No monster's behaviour
        // is upgradeable, so Upgrade stays disabled on the skelegnon; the sword takes the upgrade.
        [Fact]
        public void LevelEditorPlacesCardsAndPlaysTheBoard()
        {
            host = TrainingTests.Host();
            // No game state, as a new program starts: the editor would show an earlier test's custom level.
            GameStateService.SetDungeonRun(null);
            Open("leveleditor");
            var scene = host.Tree.CurrentScene;
            void Click(Control control)
            {
                TrainingTests.Press(host, control);
                host.Run("tick 2");
            }
            void Place(string id, BoardLocation location)
            {
                Click(TrainingTests.Tile(scene, location));
                Click(new[] { "%Base", "%Gear", "%Monsters" }.SelectMany(t => scene.GetNode("%CardSelector").GetNode<ScrollableCardGridNode>(t).GetCards())
                    .Single(n => n.IsVisibleInTree() && n.Entity.card.data == new CardDataID(id)));
            }
            Place("skelegnon", BoardLocation.Create(1, 2));
            host.Run("press UpgradeCardButton");
            Place("rustySword", BoardLocation.Create(2, 1));
            host.Run("press UpgradeCardButton");
            // No hero yet: Play does nothing.
            host.Run("press PlayButton");
            host.Run("tick 10");
            Assert.IsType<LeveleditorScene>(host.Tree.CurrentScene);
            Place("knight", BoardLocation.Create(3, 2));
            host.Run("press PlayButton");
            host.Run("tick 300");
            Assert.IsType<IngameScene>(host.Tree.CurrentScene);
            var game = Contexts.sharedInstance.game;
            Assert.Equal(new CardDataID("skelegnon", 0), game._GetCardsWithBoardLocation(BoardLocation.Create(1, 2)).Single().card.data);
            Assert.Equal(new CardDataID("rustySword", 1), game._GetCardsWithBoardLocation(BoardLocation.Create(2, 1)).Single().card.data);
            Assert.Equal("knight", game.heroEntity.card.data.BaseID);
            Assert.Equal(BoardLocation.Create(3, 2), game.heroEntity.boardLocation.location);
        }

        // Options shows its username button only where the level editor is allowed: its press is emitted on it.
        [Fact]
        public void UsernamePopupRefusesAnEmptyNameAndTakesAGoodOne()
        {
            host = TrainingTests.Host();
            host.Run("press Options");
            host.Run("tick 3");
            host.Tree.CurrentScene.GetNode<Button>("%UpdateUsernameButton").EmitSignal("pressed");
            var popup = host.Tree.CurrentScene.GetChildren().OfType<UsernamePopupScene>().Single();
            foreach (var name in new[] { "", "Rat King" })
            {
                popup.GetNode<LineEdit>("%Username").Text = name;
                host.Run("press ChangeButton");
                host.Run("tick 2");
                Assert.Equal(name == "", popup.IsInsideTree());
            }
            Assert.Equal("Rat King", MetaSaveSystem.LoadOrDefault().FauxUsername);
        }
    }
}
