/*
 * Exercises the video and screenshot board builders and a range of card behaviors on small
 * hand-built boards. Game gives each test a context at turn 0 with no global buffs and a stone
 * location under every board cell. Monster and Equip add a sturdy mimic and equipped gear on top,
 * and each test then runs actions through TrainingTests.Run and reads entity components back.
 * Board stands in for the scene's video setup: it runs a builder callback, then one SequenceAction
 * of the dealt actions, then checks for exactly one hero on the board. The saved-run test points
 * Godot.OS.UserDataDir at a fresh temp folder before saving.
 */
using System.Linq;
using Action;
using CardStuff.Utils;
using Core.Service;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Tests.Game;
using Core.Action;
using Core.Card;
using Xunit;

namespace CardStuff.Tests.Cards
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so this class and the other game tests
    /// don't interleave their ContextIDCreator setup or the static Godot.OS.UserDataDir they
    /// assign.
    /// </summary>
    [Collection("ContextIDCreator")]
    public class VideoBuilderTests
    {
        /// <summary>
        /// Every cell from BoardUtils.GetAll gets a stone location entity, so each cell a builder
        /// or test uses already has a location entity under it.
        /// </summary>
        static GameContext Game()
        {
            var game = World.NewGame();
            game.SetTurn(0);
            game.SetGlobalBuffs(new IBuff[0]);
            foreach (var l in BoardUtils.GetAll())
                CardUtils.CreateBoardLocation(game, l, BoardLocationEntityComponent.Type.Stone);
            return game;
        }

        /// <summary>
        /// The mimic gets 20 of 20 health and a final close-range attack of 3 whatever its card
        /// data says; the trinket, blade and flurry tests count damage down from that 20.
        /// </summary>
        static IGameOrSimEntity Monster(GameContext game, int row, int col)
        {
            var monster = TrainingTests.Card(game, "mimic", CardArea.Board, row, col);
            monster.ReplaceHealth(20, 20);
            monster.AddFinalAttackValue(3, AttackType.CloseRange, false, false);
            return monster;
        }

        /// <summary>
        /// Each id becomes a new draw-pile card and is equipped by its own run, so equips happen
        /// one at a time in argument order and a repeated id equips a second, separate card.
        /// </summary>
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
            build(game);
            // The dealt actions run as one sequence only after the builder has finished, so the
            // deal sees the hero and piles the builder set up.
            TrainingTests.Run(game, new SequenceAction(deal(game)));
            // A builder that leaves no hero, or more than one, on the board fails here before the
            // caller counts board cards.
            Assert.Single(game._GetCardsWithCardArea(CardArea.Board), c => c.isHero);
            return game;
        }

        [Fact]
        public void EveryVideoZoneBuildsItsBoard()
        {
            // Zones 0 to 19 each get their own VideoGameState; the assertion message names the
            // zone that failed.
            for (var zone = 0; zone < 20; zone++)
            {
                var state = new VideoGameState(zone);
                var game = Board(g => VideoBuilder.Build(state, g), g => VideoBuilder.FillDeck(state, g));
                // More than one board card means the deal put something on the board besides the
                // hero checked in Board.
                Assert.True(game._GetCardsWithCardArea(CardArea.Board).Count > 1, "zone " + zone);
            }
        }

        [Fact]
        public void EveryScreenshotAndGifBuilderBuildsItsBoard()
        {
            // Three screenshot builders at 1920 by 1080 and five gif and video builders, each
            // initialised and then built on a zone 0 state.
            foreach (var builder in new VideoInstanceBuilder[] { new Screenshot01(1920, 1080), new Screenshot02(1920, 1080), new Screenshot03(1920, 1080),
                         new RegularGif02(), new V0(), new V1RogueIntro(), new VCrazyKnight(), new VBansheeEnd() })
            {
                var state = new VideoGameState(0);
                builder.Init();
                var game = Board(g => builder.Build(state, g), g => builder.FillDeck(state, g));
                // Failures name the builder by its type.
                Assert.True(game._GetCardsWithCardArea(CardArea.Board).Count > 1, builder.GetType().Name);
            }
        }

        [Fact]
        public void TrinketInterceptorsCountAndFilterTheirTriggers()
        {
            var game = Game();
            var hero = World.Hero(game, 20);
            // Leaving the hero 10 below maximum lets the heal from the second overkill show up.
            hero.ReplaceHealth(10, 20);
            var monster = Monster(game, 0, 0);
            Equip(game, "arthursPendant", "augustinsCharm", "intimidationRing", "sinnersMight", "equivalenceRing", "phoenixCharm");

            // Equipping a knife leaves the mimic at 20 while equipping body armor takes it to 19,
            // so the reaction fires on the armor equip and not on the weapon one.
            Equip(game, "knife");
            Assert.Equal(20, monster.health.value);
            Equip(game, "bodyArmor");
            Assert.Equal(19, monster.health.value);

            // Two poison triggers add no attack modifier and the third sets it to -1, so the
            // reaction waits until three triggers have been counted.
            TrainingTests.Run(game, new PoisonTriggeredPlaceholderAction(), new PoisonTriggeredPlaceholderAction());
            Assert.False(monster.hasAttackValueModifier);
            TrainingTests.Run(game, new PoisonTriggeredPlaceholderAction());
            Assert.Equal(-1, monster.attackValueModifier.modifier);

            // Two overkills of 3 on the same mimic: after the first, mimic and hero stay at 19 and
            // 10; after the second the mimic drops 2 to 17 and the hero heals 2 to 12.
            TrainingTests.Run(game, new OverkillMonsterPlaceholderAction(monster.iD.value, 3));
            Assert.Equal((19, 10), (monster.health.value, hero.health.value));
            TrainingTests.Run(game, new OverkillMonsterPlaceholderAction(monster.iD.value, 3));
            Assert.Equal((17, 12), (monster.health.value, hero.health.value));

            var wall = TrainingTests.Card(game, "lightningOrb", CardArea.Board, 4, 4);
            var sin = TrainingTests.Card(game, "vanity", CardArea.Board, 4, 3);
            // Both cards are set unflipped so the FlipCardAction runs below turn them over.
            wall.isCardFlipped = sin.isCardFlipped = false;
            TrainingTests.Run(game, new FlipCardAction(wall.iD.value));
            // Flipping the lightning orb alone leaves the mimic at 17; flipping vanity and atoning
            // then takes it to 15.
            Assert.Equal(17, monster.health.value);
            TrainingTests.Run(game, new FlipCardAction(sin.iD.value), new AtoneSinPlaceholderAction());
            Assert.Equal(15, monster.health.value);

            // A destroyed Prop prepares a missile, a destroyed Monster doesn't; a failed Exert
            // equips a Mana Orb, a successful one doesn't.
            TrainingTests.Run(game, new DestroyCardAction(TrainingTests.Card(game, "barrel", CardArea.Board, 4, 0).iD.value),
                new DestroyCardAction(Monster(game, 3, 0).iD.value), new SuccessfulExertPlaceholderAction(1), new FailedExertPlaceholderAction(1));
            // Weapon and armor gear are searched together, so the counts hold whichever gear area
            // the missile and the orb land in.
            var gear = game._GetCardsWithCardArea(CardArea.HeroGearWeapon).Concat(game._GetCardsWithCardArea(CardArea.HeroGearArmor))
                .Select(c => c.card.data.BaseID).ToList();
            Assert.Equal(1, gear.Count(id => id == "magicMissile"));
            Assert.Equal(1, gear.Count(id => id == "manaOrb"));
        }

        [Fact]
        public void TheInterceptorsOfTheseCardsComeBackWithASavedRun()
        {
            // A unique temp folder with an s0 subfolder gives this save its own files, so it
            // neither reads nor overwrites another test's save.
            Godot.OS.UserDataDir = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), "cardstuff-tests-" + global::System.Guid.NewGuid());
            global::System.IO.Directory.CreateDirectory(global::System.IO.Path.Combine(Godot.OS.UserDataDir, "s0"));
            var game = Game();
            World.Hero(game, 20);
            // These three are only created in the draw pile while the six trinkets are equipped,
            // so restored interceptors are checked for draw-pile cards as well as for gear.
            foreach (var id in new[] { "attunedRobe", "blinkWand", "orionsBlessing" })
                CardUtils.CreateCardInDrawPile(game, new CardDataID(id));
            var trinkets = new[] { "arthursPendant", "augustinsCharm", "intimidationRing", "phoenixCharm", "sinnersMight", "equivalenceRing" };
            Equip(game, trinkets);
            var run = new DungeonRunState("knight", 1, 2, 0, null, new global::Base.Utils.DungeonRunStatsV1(), 0, 1, 20, 30,
                new CardDataID[0], new CardDataID[0], "paltryTower", 0, global::Base.Utils.RunAccessibilityOptions.Default, null);

            // Only the ingame half of the loaded save, Item2, is used below; the run state just
            // travels with it.
            Service.SaveSystem.SaveDungeonRun(run, Service.IngameSaveSystem.MarshalIngameState(game));
            // The restored context is new and gets its own ID creator setup before
            // UnmarshalIngameState fills it.
            var restored = new Contexts().game;
            ContextIDCreator<GameEntity, GameContext>.Setup(restored);
            Service.IngameSaveSystem.UnmarshalIngameState(Service.SaveSystem.LoadDungeonRun().Item2, restored, true);

            // ToDictionary throws if two restored sources share a base id, and Assert.Single fails
            // any source with other than one interceptor, so duplicates or stray interceptors fail
            // the test.
            var interceptors = restored.GetEntities().Where(e => e.hasActionInterceptorSource)
                .ToDictionary(e => e.card.data.BaseID, e => Assert.Single(e.actionInterceptorSource.Interceptors).GetType());
            // Expected types follow the order of the ids selected below: the three draw-pile
            // cards, then the trinkets in their equip order.
            Assert.Equal(new[] { typeof(AttunedRobeActionInterceptor), typeof(BlinkWandCardBehavior.Interceptor), typeof(OrionsBlessingBehavior.Interceptor),
                    typeof(ArthursPendantTrinketActionInterceptor), typeof(AugustinsCharmActionInterceptor), typeof(IntimidationRingActionInterceptor),
                    typeof(PhoenixCharmActionInterceptor), typeof(SinnersMightTrinketActionInterceptor), typeof(EquivalenceRingBehavior.Interceptor) },
                new[] { "attunedRobe", "blinkWand", "orionsBlessing" }.Concat(trinkets).Select(id => interceptors[id]));
        }

        [Fact]
        public void ManaOrbWearsAwayOnlyOnTopAndIsDestroyedWhenUsedUp()
        {
            var game = Game();
            var hero = World.Hero(game, 20);
            Equip(game, "manaOrb", "bodyArmor");
            // The mana orb is picked out of the armor gear by base id, since body armor shares
            // that area.
            var orb = game._GetCardsWithCardArea(CardArea.HeroGearArmor).Single(c => c.card.data.BaseID == "manaOrb");
            // The end-of-turn hook is called directly on a behavior generated from the orb's card
            // data, and the actions it returns are run as one sequence.
            var behavior = (ManaOrbCardBehavior)orb.card.data.GenerateCardBehaviorFromData();

            CombatService.RecalculateAttackAndDefenseValues(game);
            TrainingTests.Run(game, new SequenceAction(behavior.OnEndTurnWhileEquipped(hero, orb, game)));
            // With body armor equipped after the orb, an end of turn leaves the orb without a
            // defense modifier.
            Assert.False(orb.hasDefenseValueModifier);

            // Force-dropping the body armor leaves the orb as the only armor; two more end-of-turn
            // calls, each after a recalculation, then destroy it.
            TrainingTests.Run(game, new RequestDropCardAction(game._GetCardsWithCardArea(CardArea.HeroGearArmor).Single(c => c != orb).iD.value, RequestDropReason.ForceDrop));
            for (var turn = 0; turn < 2; turn++)
            {
                CombatService.RecalculateAttackAndDefenseValues(game);
                TrainingTests.Run(game, new SequenceAction(behavior.OnEndTurnWhileEquipped(hero, orb, game)));
            }
            Assert.True(orb.isDestroyed);
        }

        [Fact]
        public void DefeatsUpgradeTheHolyBladeAndLeaveTheMimicsEmeralds()
        {
            var game = Game();
            // The run deck holds a plain holy blade so the upgrade can be seen there as well as on
            // the equipped card.
            game.SetDungeonRunDeck(new[] { new CardDataID("holyBlade") });
            var hero = World.Hero(game, 20, attack: 3);
            var blade = TrainingTests.Card(game, "holyBlade", CardArea.HeroGearWeapon);
            var tough = Monster(game, 0, 0);
            // The mimic at (0,0) keeps 20 health while this one is cut to 3 of 10, equal to the
            // hero's attack of 3.
            var mimic = Monster(game, 2, 2);
            mimic.ReplaceHealth(3, 10);
            var behavior = (HolyBladeCardBehavior)blade.card.data.GenerateCardBehaviorFromData();

            TrainingTests.Run(game, new SequenceAction(behavior.OnAttackHits(hero, blade, tough, game, AttackType.CloseRange)));
            // A hit on the 20-health mimic leaves the blade at base quality.
            Assert.Equal(new CardDataID("holyBlade"), blade.card.data);

            TrainingTests.Run(game, new SequenceAction(behavior.OnAttackHits(hero, blade, mimic, game, AttackType.CloseRange)));
            // The hit on the 3-health mimic raises the blade to quality 1 both on the card and in
            // the run deck, and an emerald20 card ends up alone at (2,2).
            Assert.Equal(new CardDataID("holyBlade", 1), blade.card.data);
            Assert.Equal(new[] { new CardDataID("holyBlade", 1) }, game.dungeonRunDeck.cards);
            Assert.Equal("emerald20", game._GetCardsWithBoardLocation(BoardLocation.Create(2, 2)).Single().card.data.BaseID);
        }

        [Fact]
        public void SarcophagusGivesWayToAZealotWhenItsTimeIsUp()
        {
            var game = Game();
            var hero = World.Hero(game, 20);
            var sarcophagus = TrainingTests.Card(game, "sarcophagus", CardArea.Board, 3, 3);
            var behavior = sarcophagus.card.data.GenerateCardBehaviorFromData();

            // Two enemy turns leave channelling at 1; the third ends with the sarcophagus
            // destroyed and a zealot on its cell.
            for (var turn = 0; turn < 2; turn++)
                TrainingTests.Run(game, new SequenceAction(behavior.OnEnemyTurn(hero, sarcophagus, game)));
            Assert.Equal(1, sarcophagus.channelling.value);
            TrainingTests.Run(game, new SequenceAction(behavior.OnEnemyTurn(hero, sarcophagus, game)));

            Assert.True(sarcophagus.isDestroyed);
            Assert.Equal("zealot", game._GetCardsWithBoardLocation(BoardLocation.Create(3, 3)).Single().card.data.BaseID);
        }

        [Fact]
        public void AvoozlsDefendAfterAttackingAndTeleportAlongTheirLine()
        {
            var game = Game();
            game.SetRunDifficulty(0);
            var hero = World.Hero(game, 30);
            hero.isCardFlipped = true;
            var a = TrainingTests.Card(game, "avoozlA", CardArea.Board, 1, 2);
            var b = TrainingTests.Card(game, "avoozlB", CardArea.Board, 4, 1);
            var far = TrainingTests.Card(game, "avoozlB", CardArea.Board, 3, 3);
            var farA = TrainingTests.Card(game, "avoozlA", CardArea.Board, 4, 4);

            // Each boss runs its own enemy turn in array order, so later ones act on a board the
            // earlier ones may already have changed.
            foreach (var boss in new[] { a, b, far, farA })
                TrainingTests.Run(game, new SequenceAction(boss.card.data.GenerateCardBehaviorFromData().OnEnemyTurn(hero, boss, game)));

            // Only the avoozlA at (1,2) gains a defense modifier, of 3; the one at (4,4) gains
            // none. The avoozlB from (4,1) ends at (2,1), while the one at (3,3) stays put.
            Assert.Equal(3, a.defenseValueModifier.modifier);
            Assert.False(farA.hasDefenseValueModifier);
            Assert.Equal(BoardLocation.Create(2, 1), b.boardLocation.location);
            Assert.Equal(BoardLocation.Create(3, 3), far.boardLocation.location);
        }

        [Fact]
        public void EquipRulesDropOtherWeaponsAndCopyOnlyTheOriginal()
        {
            var game = Game();
            World.Hero(game, 20);
            // Two knives, body armor, the highlander and boots are equipped in that order.
            Equip(game, "knife", "knife", "bodyArmor", "highlander", "boots");

            // After the highlander it is the only weapon, with an attack modifier of 4, and both
            // knives are back in the hero draw pile.
            var weapons = game._GetCardsWithCardArea(CardArea.HeroGearWeapon).ToList();
            var highlander = weapons.Single();
            Assert.Equal("highlander", highlander.card.data.BaseID);
            Assert.Equal(4, highlander.attackValueModifier.modifier);
            Assert.Equal(2, game._GetCardsWithCardArea(CardArea.HeroDrawPile).Count(c => c.card.data.BaseID == "knife"));

            var boots = game._GetCardsWithCardArea(CardArea.HeroGearArmor).Where(c => c.card.data.BaseID == "boots").ToList();
            // OrderBy puts false first, so the check passes whichever boot is the ethereal one,
            // and it needs exactly two boots in the armor gear.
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

            // With one knife equipped the cast leaves the mimic at 20; after three more knife
            // equips the same cast takes it to 14.
            Equip(game, "knife");
            TrainingTests.Run(game, new SequenceAction(behavior.OnCast(hero, flurry, game)));
            Assert.Equal(20, monster.health.value);

            Equip(game, "knife", "knife", "knife");
            TrainingTests.Run(game, new SequenceAction(behavior.OnCast(hero, flurry, game)));
            Assert.Equal(14, monster.health.value);
        }

        [Fact]
        public void LightningOrbStrikesWithItsTimeUntilItRunsOut()
        {
            var game = Game();
            var hero = World.Hero(game, 20);
            var orb = TrainingTests.Card(game, "lightningOrb", CardArea.Board, 2, 2);
            var monster = Monster(game, 2, 3);
            var behavior = orb.card.data.GenerateCardBehaviorFromData();

            // Three enemy turns with the mimic on the cell next to the orb.
            for (var turn = 0; turn < 3; turn++)
                TrainingTests.Run(game, new SequenceAction(behavior.OnEnemyTurn(hero, orb, game)));

            // The expected health is written as 20 less 3, 2 and 1, one smaller strike per turn,
            // and the orb is gone after the third.
            Assert.Equal(20 - 3 - 2 - 1, monster.health.value);
            Assert.True(orb.isDestroyed);
        }
    }
}
