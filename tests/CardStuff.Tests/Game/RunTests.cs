/*
 * RunTests checks values a dungeon run computes from its state: seeded floor building, drop rates,
 * difficulty and accessibility changes, looping and card upgrades. SaveTests gives each test a
 * fresh temp user data folder. It then checks migration of a V5 meta save, unlocking of embark
 * targets, and a dungeon run saved with its ingame state and read back into a new context.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Card;
using CardStuff.Service;
using CardStuff.Utils;
using Core.Card;
using Newtonsoft.Json;
using Xunit;

namespace CardStuff.Tests.Game
{
    [Collection("ContextIDCreator")]
    public class RunTests
    {
        /// <summary>
        /// A knight run in paltryTower with a one-knife deck and 30 of 30 health; only seed, floor,
        /// difficulty and accessibility vary, and a null ao means the default options.
        /// </summary>
        static DungeonRunState Run(int seed, int floor = 0, int difficulty = 0, RunAccessibilityOptions ao = null) =>
            new DungeonRunState("knight", seed, floor, 0, null, new DungeonRunStatsV1(), 0, 0, 30, 30,
                new[] { new CardDataID("knife") }, new CardDataID[0], "paltryTower", difficulty, ao ?? RunAccessibilityOptions.Default, null);

        [Fact]
        public void SameSeedBuildsTheSameFloors()
        {
            var a = Run(42);
            var b = Run(42);

            // The same seed gives the same monster deck and, room by room, the same loot and
            // monster caps, while seed 43 gets a different floor seed.
            Assert.Equal(DungeonRunBuilder.BuildMonsterDeck(a), DungeonRunBuilder.BuildMonsterDeck(b));
            var roomsA = DungeonRunBuilder.BuildRoomChoices(a, 0, 20, 10, false).ToList();
            var roomsB = DungeonRunBuilder.BuildRoomChoices(b, 0, 20, 10, false).ToList();
            Assert.NotEmpty(roomsA);
            // Loot is compared as one comma-joined string per room.
            Assert.Equal(roomsA.Select(r => string.Join(",", r.Loot)), roomsB.Select(r => string.Join(",", r.Loot)));
            Assert.Equal(roomsA.Select(r => r.MaxNumMonsterCards), roomsB.Select(r => r.MaxNumMonsterCards));
            Assert.NotEqual(a.FloorSeed, Run(43).FloorSeed);
        }

        [Fact]
        public void DropRatesFollowTheCatalogue()
        {
            // A base knife has drop rate 1 at 0, while a quality-1 knife and brother both have 0
            // at 5.
            Assert.Equal(1f, new CardDataID("knife").GetDropRate().AbsoluteDropRate(0));
            Assert.Equal(0f, new CardDataID("knife", 1).GetDropRate().AbsoluteDropRate(5));
            Assert.Equal(0f, new CardDataID("brother").GetDropRate().AbsoluteDropRate(5));
            // A right-open rectangle starting at 3 with rate 0.5 gives 0 at 2 and 0.5 at 3.
            var rate = new DropRateRightOpenRectangle(3, 0.5f);
            Assert.Equal(0f, rate.AbsoluteDropRate(2));
            Assert.Equal(0.5f, rate.AbsoluteDropRate(3));
        }

        [Fact]
        public void DifficultyAndAccessibilityChangeTheRun()
        {
            // Difficulty 1 turns 30 into (30, 24); MoreHeroHealth 2 at difficulty 0 turns it into
            // (42, 42).
            Assert.Equal((30, 24), DifficultyUtils.GetStartingHP(30, 1, null));
            Assert.Equal((42, 42), DifficultyUtils.GetStartingHP(30, 0, new RunAccessibilityOptions { MoreHeroHealth = 2 }));

            var deck = new[] { new CardDataID("rat"), new CardDataID("rat"), new CardDataID("bat") };
            // Difficulty 8 grows the three-card deck to four; with LessMonstersInDeck 2 at the
            // same difficulty, one card remains.
            Assert.Equal(4, DifficultyUtils.ModifyMonsterDeck(deck, 8, null).Length);
            Assert.Single(DifficultyUtils.ModifyMonsterDeck(deck, 8, new RunAccessibilityOptions { LessMonstersInDeck = 2 }));
            // At difficulty 9 the starting deck gains a futility card.
            Assert.Contains(new CardDataID("futility"), DifficultyUtils.ModifyStartingDeck(deck, 9));
        }

        [Fact]
        public void LoopingStrengthensMonstersAfterTheLastFloor()
        {
            var floors = DungeonRunBuilder.NumFloors("paltryTower");
            // The last floor is still loop 0; the floor after it, index floors, is loop 1.
            Assert.Equal(0, LoopingUtils.LoopIndex(Run(7, floors - 1)));
            var looped = Run(7, floors);
            Assert.Equal(1, LoopingUtils.LoopIndex(looped));

            var deck = Enumerable.Repeat(new CardDataID("rat"), 3).ToArray();
            // Outside a loop the deck comes back equal. In loop 1 each rat carries exactly one
            // modifier, and a second run state with the same seed and floor gives the same result.
            Assert.Equal(deck, LoopingUtils.ModifyMonsterDeck(deck, Run(7)));
            var modified = LoopingUtils.ModifyMonsterDeck(deck, looped);
            Assert.All(modified, m => Assert.Single(m.Modifiers));
            Assert.Equal(modified, LoopingUtils.ModifyMonsterDeck(deck, Run(7, floors)));
        }

        [Fact]
        public void CardUpgradeRaisesQualityUpToTheMaximum()
        {
            var game = World.NewGame();
            var knife = World.Entity(game, "knife", 1);
            // The behavior is generated before the upgrade; its attack is then read from the
            // upgraded entity.
            var behavior = (KnifeCardBehavior)knife.card.data.GenerateCardBehaviorFromData();

            // Upgrading by 2 gives quality 2 and a simple attack of 5; upgrading by 100 stops at
            // the global maximum.
            World.Run(game, new global::Action.UpgradeCardAction(knife.iD.value, 2));
            Assert.Equal(new CardDataID("knife", 2), knife.card.data);
            Assert.Equal(5, behavior.GetSimpleAttackValue(knife));

            World.Run(game, new global::Action.UpgradeCardAction(knife.iD.value, 100));
            Assert.Equal(CardRepository.GlobalMaxUpgrade, knife.card.data.QualityModifier);
        }
    }

    [Collection("ContextIDCreator")]
    public class SaveTests
    {
        static void UseFreshUserDir()
        {
            // A new Guid folder per test, with its s0 slot folder created first, keeps each test's
            // meta and run saves apart.
            Godot.OS.UserDataDir = Path.Combine(Path.GetTempPath(), "cardstuff-tests-" + global::System.Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(Godot.OS.UserDataDir, "s0"));
        }

        [Fact]
        public void MetaSaveMigratesFromV5ToV10()
        {
            UseFreshUserDir();
            // A V5 save with knight targets, two heroes, rogue selected and fortOfChange as the
            // target.
            var v5 = new MetaSaveStateV5(new Dictionary<string, string[]> { ["knight"] = new[] { "paltryTower", "fortOfChange" } },
                new Dictionary<string, string[]> { ["knight"] = new[] { "tutorialKnightA" } },
                new[] { "knight", "rogue" }, "rogue", "fortOfChange", new[] { "intro" });
            // The state is written as zipped JSON at the slot s0 path for version 5, where
            // LoadOrDefault finds it.
            var file = new Godot.File();
            file.Open(MetaSaveSystem.GetSavegamePath("s0", "5", false), Godot.File.ModeFlags.Write);
            file.StoreBuffer(ZipUtils.Zip(JsonConvert.SerializeObject(v5)));
            file.Close();

            // Loading migrates it to V10, keeping targets and selections and starting with no card
            // levels.
            var v10 = MetaSaveSystem.LoadOrDefault();

            Assert.Equal(v5.UnlockedTargets["knight"], v10.UnlockedTargets["knight"]);
            Assert.Equal(v5.BeatTargets["knight"], v10.BeatTargets["knight"]);
            Assert.Equal("rogue", v10.SelectedHero);
            Assert.Equal("fortOfChange", v10.SelectedTargetID);
            Assert.Empty(v10.CardLevels);
        }

        [Fact]
        public void BeatingATargetUnlocksTheNextOne()
        {
            UseFreshUserDir();
            var m = MetaSaveSystem.LoadOrDefault();
            // In a fresh folder LoadOrDefault gives a default save in which fortOfChange is locked
            // for the knight.
            Assert.False(MetaProgressionService.IsEmbarkTargetUnlocked(m, "knight", "fortOfChange"));

            // Beating tutorialKnightA with 1 does not unlock fortOfChange, while beating it with 0
            // does, for the knight only; both calls start from the same m.
            var harder = m.AddBeatTarget("knight", "tutorialKnightA", 1);
            Assert.False(MetaProgressionService.IsEmbarkTargetUnlocked(harder, "knight", "fortOfChange"));

            var beaten = m.AddBeatTarget("knight", "tutorialKnightA", 0);
            Assert.True(MetaProgressionService.IsEmbarkTargetUnlocked(beaten, "knight", "fortOfChange"));
            Assert.True(beaten.IsBeat("knight", "tutorialKnightA"));
            Assert.False(MetaProgressionService.IsEmbarkTargetUnlocked(beaten, "rogue", "fortOfChange"));
        }

        [Fact]
        public void RunSaveIsWrittenAndReadBack()
        {
            UseFreshUserDir();
            var game = World.NewGame();
            // One knife entity with 3 health in the hero draw pile is the whole ingame state.
            var knife = World.Entity(game, "knife", 3);
            knife.AddCardArea(CardArea.HeroDrawPile);
            // Rogue, seed 1234, floor 2, 17 gold, a quality-1 knife deck and difficulty 3.
            var run = new DungeonRunState("rogue", 1234, 2, 0, null, new DungeonRunStatsV1(), 17, 1, 20, 30,
                new[] { new CardDataID("knife", 1) }, new CardDataID[0], "paltryTower", 3, RunAccessibilityOptions.Default, null);

            SaveSystem.SaveDungeonRun(run, IngameSaveSystem.MarshalIngameState(game));
            Assert.True(SaveSystem.HasSave(GameType.DungeonRun));
            // The loaded pair holds the run state and the ingame data.
            var (loaded, ingame) = SaveSystem.LoadDungeonRun();

            Assert.Equal("rogue", loaded.HeroClass);
            Assert.Equal(1234, loaded.RunSeed);
            Assert.Equal(17, loaded.AvailableGold);
            Assert.Equal(new[] { new CardDataID("knife", 1) }, loaded.Deck);
            Assert.Equal(run.FloorSeed, loaded.FloorSeed);

            var restored = new Contexts().game;
            ContextIDCreator<GameEntity, GameContext>.Setup(restored);
            IngameSaveSystem.UnmarshalIngameState(ingame, restored, true);
            var card = restored.GetEntities().Single(e => e.hasCard);
            // The restored card is the plain knife with its area and health intact, separate from
            // the quality-1 knife in the run deck.
            Assert.Equal(new CardDataID("knife"), card.card.data);
            Assert.Equal(CardArea.HeroDrawPile, card.cardArea.Area);
            Assert.Equal(3, card.health.value);
        }
    }
}
