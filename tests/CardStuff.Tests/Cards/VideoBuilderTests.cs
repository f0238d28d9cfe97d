using System.Linq;
using Action;
using CardStuff.Utils;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Tests.Game;
using Core.Action;
using Core.Card;
using Xunit;

namespace CardStuff.Tests.Cards
{
    [Collection("ContextIDCreator")]
    public class VideoBuilderTests
    {
        static GameContext Game()
        {
            var game = World.NewGame();
            game.SetTurn(0);
            game.SetGlobalBuffs(new IBuff[0]);
            return game;
        }

        static IGameOrSimEntity Monster(GameContext game, int row, int col)
        {
            var monster = TrainingTests.Card(game, "mimic", CardArea.Board, row, col);
            monster.ReplaceHealth(20, 20);
            monster.AddFinalAttackValue(3, AttackType.CloseRange, false, false);
            return monster;
        }

        static void Equip(GameContext game, params string[] ids)
        {
            foreach (var id in ids)
                TrainingTests.Run(game, new RequestEquipCardAction(CardUtils.CreateCardInDrawPile(game, new CardDataID(id)).iD.value));
        }

        // The board as the ingame scene builds a video state: the builder places the hero and fills
        // the piles, then the deal puts the cards on the board. Recording and the scripted clicks
        // are left out.
        static GameContext Board(global::System.Action<GameContext> build, global::System.Func<GameContext, global::System.Collections.Generic.IEnumerable<IActionData>> deal)
        {
            var game = Game();
            foreach (var l in BoardUtils.GetAll())
                CardUtils.CreateBoardLocation(game, l, BoardLocationEntityComponent.Type.Stone);
            build(game);
            TrainingTests.Run(game, deal(game).ToArray());
            Assert.Single(game._GetCardsWithCardArea(CardArea.Board), c => c.isHero);
            return game;
        }

        [Fact]
        public void EveryVideoZoneBuildsItsBoard()
        {
            for (var zone = 0; zone < 20; zone++)
            {
                var state = new VideoGameState(zone);
                var game = Board(g => VideoBuilder.Build(state, g), g => VideoBuilder.FillDeck(state, g));
                Assert.True(game._GetCardsWithCardArea(CardArea.Board).Count > 1, "zone " + zone);
            }
        }

        [Fact]
        public void EveryScreenshotAndGifBuilderBuildsItsBoard()
        {
            foreach (var builder in new VideoInstanceBuilder[] { new Screenshot01(1920, 1080), new Screenshot02(1920, 1080), new Screenshot03(1920, 1080),
                         new RegularGif02(), new V0(), new V1RogueIntro(), new VCrazyKnight(), new VBansheeEnd() })
            {
                var state = new VideoGameState(0);
                builder.Init();
                var game = Board(g => builder.Build(state, g), g => builder.FillDeck(state, g));
                Assert.True(game._GetCardsWithCardArea(CardArea.Board).Count > 1, builder.GetType().Name);
            }
        }

        [Fact]
        public void TrinketInterceptorsCountAndFilterTheirTriggers()
        {
            var game = Game();
            var hero = World.Hero(game, 20);
            hero.ReplaceHealth(10, 20);
            var monster = Monster(game, 0, 0);
            Equip(game, "arthursPendant", "augustinsCharm", "intimidationRing", "sinnersMight");

            Equip(game, "knife");
            Assert.Equal(20, monster.health.value);
            Equip(game, "bodyArmor");
            Assert.Equal(19, monster.health.value);

            TrainingTests.Run(game, new PoisonTriggeredPlaceholderAction(), new PoisonTriggeredPlaceholderAction());
            Assert.False(monster.hasAttackValueModifier);
            TrainingTests.Run(game, new PoisonTriggeredPlaceholderAction());
            Assert.Equal(-1, monster.attackValueModifier.modifier);

            TrainingTests.Run(game, new OverkillMonsterPlaceholderAction(monster.iD.value, 3));
            Assert.Equal((19, 10), (monster.health.value, hero.health.value));
            TrainingTests.Run(game, new OverkillMonsterPlaceholderAction(monster.iD.value, 3));
            Assert.Equal((17, 12), (monster.health.value, hero.health.value));

            var wall = TrainingTests.Card(game, "lightningOrb", CardArea.Board, 4, 4);
            var sin = TrainingTests.Card(game, "vanity", CardArea.Board, 4, 3);
            wall.isCardFlipped = sin.isCardFlipped = false;
            TrainingTests.Run(game, new FlipCardAction(wall.iD.value));
            Assert.Equal(17, monster.health.value);
            TrainingTests.Run(game, new FlipCardAction(sin.iD.value), new AtoneSinPlaceholderAction());
            Assert.Equal(15, monster.health.value);
        }

        [Fact]
        public void EquipRulesDropOtherWeaponsAndCopyOnlyTheOriginal()
        {
            var game = Game();
            World.Hero(game, 20);
            Equip(game, "knife", "knife", "bodyArmor", "highlander", "boots");

            var weapons = game._GetCardsWithCardArea(CardArea.HeroGearWeapon).ToList();
            var highlander = weapons.Single();
            Assert.Equal("highlander", highlander.card.data.BaseID);
            Assert.Equal(4, highlander.attackValueModifier.modifier);
            Assert.Equal(2, game._GetCardsWithCardArea(CardArea.HeroDrawPile).Count(c => c.card.data.BaseID == "knife"));

            var boots = game._GetCardsWithCardArea(CardArea.HeroGearArmor).Where(c => c.card.data.BaseID == "boots").ToList();
            Assert.Equal(new[] { false, true }, boots.Select(b => b.isEthereal).OrderBy(e => e));
        }

        [Fact]
        public void BladeFlurryHitsOncePerPairOfEquippedWeapons()
        {
            var game = Game();
            var hero = World.Hero(game, 20);
            var monster = Monster(game, 0, 0);
            var flurry = TrainingTests.Card(game, "bladeFlurry", CardArea.Board, 3, 3);
            var behavior = (BladeFlurryScrollCardBehavior)flurry.card.data.GenerateCardBehaviorFromData();

            Equip(game, "knife");
            TrainingTests.Run(game, behavior.OnCast(hero, flurry, game).ToArray());
            Assert.Equal(20, monster.health.value);

            Equip(game, "knife", "knife", "knife");
            TrainingTests.Run(game, behavior.OnCast(hero, flurry, game).ToArray());
            Assert.Equal(14, monster.health.value);
        }

        [Fact]
        public void LightningOrbStrikesWithItsTimeUntilItRunsOut()
        {
            var game = Game();
            var hero = World.Hero(game, 20);
            foreach (var l in BoardUtils.GetAll())
                CardUtils.CreateBoardLocation(game, l, BoardLocationEntityComponent.Type.Stone);
            var orb = TrainingTests.Card(game, "lightningOrb", CardArea.Board, 2, 2);
            var monster = Monster(game, 2, 3);
            var behavior = orb.card.data.GenerateCardBehaviorFromData();

            for (var turn = 0; turn < 3; turn++)
                TrainingTests.Run(game, behavior.OnEnemyTurn(hero, orb, game).ToArray());

            Assert.Equal(20 - 3 - 2 - 1, monster.health.value);
            Assert.True(orb.isDestroyed);
        }
    }
}
