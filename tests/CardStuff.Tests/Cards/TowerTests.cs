/*
 * Checks tower monsters, bosses, weapons, scrolls, trinkets, quests and whole room builds by
 * running card behaviors against a stone-floored board. NewGame, Hero and OnBoard build the state,
 * and the local Run pushes actions through an ActionExecutor on the game queue, ticking until it
 * finishes. OpenRoom and the rope test instead set GameStateService, Contexts.sharedInstance and
 * Godot.OS.UserDataDir. Dispose resets the first two after each test, so no later test sees a run
 * or context left behind.
 */
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Card;
using CardStuff.Service;
using CardStuff.Tests.Game;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Xunit;

namespace CardStuff.Tests.Cards
{
    /// <summary>
    /// Sharing this xUnit collection keeps these tests from running in parallel with other classes
    /// in it, which matters because they touch shared static state.
    /// </summary>
    [Collection("ContextIDCreator")]
    public class TowerTests : global::System.IDisposable
    {
        /// <summary>
        /// Clears the dungeon run and the shared Contexts that OpenRoom installs.
        /// </summary>
        public void Dispose()
        {
            GameStateService.Reset();
            Contexts.sharedInstance = null;
        }

        /// <summary>
        /// Zero gold, turn 0 and no global buffs give each test a known start. Every square from
        /// BoardUtils.GetAll gets a stone location entity.
        /// </summary>
        static GameContext NewGame()
        {
            var game = World.NewGame();
            game.SetGlobalBuffs(new IBuff[0]);
            game.SetCollectedGold(0);
            game.SetTurn(0);
            foreach (var l in BoardUtils.GetAll())
                CardUtils.CreateBoardLocation(game, l, BoardLocationEntityComponent.Type.Stone);
            return game;
        }

        // The game's own queue runs interceptors; World.Run leaves them out. Projectiles land at once.
        static void Run(GameContext game, params IActionData[] actions)
        {
            // Exec is called until it reports the sequence done. Between calls the tick advances,
            // and every card move is snapped to fraction 1 so moves finish within one tick.
            var executor = new ActionExecutor(new ActionExecutorStreamData(new SequenceAction(actions),
                new ActionExecutionContext(game, ActionQueueName.Game)), _ => true);
            for (var tick = 1; !executor.Exec(); tick++)
            {
                // This guard fails the test if the sequence is still running after 4999 ticks,
                // rather than looping forever.
                Assert.True(tick < 5000);
                game.ReplaceIngameTick(tick);
                foreach (var e in game.GetEntities().Where(e => e.hasCardMove))
                    e.ReplaceCardMoveFraction(1);
                foreach (var e in game.GetEntities().Where(e => e.hasProjectile))
                    e.RemoveProjectile();
            }
        }

        /// <summary>
        /// Pass flipped false to place a card face down, as the shaman, protector and mummy tests
        /// do.
        /// </summary>
        static IGameOrSimEntity OnBoard(GameContext game, string id, int row, int col, bool flipped = true)
        {
            var card = CardUtils.CreateCardOnBoard(game, new CardDataID(id), BoardLocation.Create(row, col));
            card.isCardFlipped = flipped;
            return card;
        }

        static IGameOrSimEntity Hero(GameContext game, int health)
        {
            var hero = World.Hero(game, health);
            hero.isCardFlipped = true;
            return hero;
        }

        /// <summary>
        /// Materialises the behavior's enemy-turn actions into an array for Run.
        /// </summary>
        static IActionData[] EnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, GameContext game) =>
            card.card.data.GenerateCardBehaviorFromData().OnEnemyTurn(hero, card, game).ToArray();

        [Fact]
        public void TimerMonstersFlipEagerlyCountDownAndFire()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            var shaman = OnBoard(game, "shaman", 3, 3, false);
            var orc = OnBoard(game, "orc", 3, 4);
            var behavior = shaman.card.data.GenerateCardBehaviorFromData();

            // Room start flips the face-down shaman and sets its timer to 3.
            Run(game, behavior.OnStartRoomOnBoardOrTrinket(hero, shaman, game).ToArray());
            Assert.True(shaman.isCardFlipped);
            Assert.Equal(3, shaman.channelling.value);

            // Two turns take the timer from 3 to 1 without buffing the orc beside it.
            Run(game, EnemyTurn(hero, shaman, game));
            Run(game, EnemyTurn(hero, shaman, game));
            Assert.Equal(1, shaman.channelling.value);
            Assert.False(orc.hasDefenseValueModifier);

            // The third turn fires: the neighbouring orc gains +2 defense, the shaman gains none,
            // and the timer restarts at 3.
            Run(game, EnemyTurn(hero, shaman, game));
            Assert.Equal(2, orc.defenseValueModifier.modifier);
            Assert.False(shaman.hasDefenseValueModifier);
            Assert.Equal(3, shaman.channelling.value);
        }

        [Fact]
        public void RangedMonstersShootAlongAFreeLineAndOtherwiseWalk()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            var pitati = OnBoard(game, "pitati", 1, 4);

            // The pitati has a clear line, so its shot costs 2 health (20 to 18) and adds 2
            // poison.
            Run(game, EnemyTurn(hero, pitati, game));
            Assert.Equal(18, hero.health.value);
            Assert.Equal(2, hero.poison.value);

            var stalker = OnBoard(game, "stalker", 4, 1);
            OnBoard(game, "orc", 3, 1);
            stalker.AddTelegraphedMove(BoardDirection.East);
            // With the orc at (3,1) in its way, the stalker does not shoot, so health stays 18. It
            // takes its telegraphed east step from (4,1) to (4,2) instead.
            Run(game, EnemyTurn(hero, stalker, game));
            Assert.Equal(18, hero.health.value);
            Assert.Equal(BoardLocation.Create(4, 2), stalker.boardLocation.location);
        }

        [Fact]
        public void ZombieSleepsAfterMovingAndWakesAGhoulHealsOnlyWhenStill()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            var zombie = OnBoard(game, "zombie", 4, 4);
            zombie.AddTelegraphedMove(BoardDirection.West);

            // Moving west from (4,4) to (4,3) puts the zombie to sleep for 1, and the next turn
            // wakes it.
            Run(game, EnemyTurn(hero, zombie, game));
            Assert.Equal(BoardLocation.Create(4, 3), zombie.boardLocation.location);
            Assert.Equal(1, zombie.sleeping.value);
            Run(game, EnemyTurn(hero, zombie, game));
            Assert.False(zombie.hasSleeping);

            var ghoul = OnBoard(game, "ghoul", 0, 4);
            var behavior = ghoul.card.data.GenerateCardBehaviorFromData();
            ghoul.ReplaceHealth(10, 16);
            // The ghoul at 10 of 16 heals 3, to 13, when it has not moved. With isMovedThisTurn
            // set, it stays at 13.
            Run(game, behavior.OnTurnEndWhileOnBoardAndFlippedOrTrinket(hero, ghoul, game).ToArray());
            Assert.Equal(13, ghoul.health.value);
            ghoul.isMovedThisTurn = true;
            Run(game, behavior.OnTurnEndWhileOnBoardAndFlippedOrTrinket(hero, ghoul, game).ToArray());
            Assert.Equal(13, ghoul.health.value);
        }

        [Fact]
        public void ProtectorTakesTheDamageOfItsEightNeighbours()
        {
            var game = NewGame();
            World.Hero(game, 20);
            var protector = OnBoard(game, "protector", 2, 2, false);
            var near = OnBoard(game, "orc", 3, 3);
            var far = OnBoard(game, "orc", 4, 4);
            var other = OnBoard(game, "protector", 2, 3);
            // The flip goes through FlipCardAction rather than the flag, so the flip's own actions
            // run.
            Run(game, new FlipCardAction(protector.iD.value));

            Run(game, new HurtTargetAction(near.iD.value, 5, HurtSource.Weapon), new HurtTargetAction(far.iD.value, 5, HurtSource.Weapon),
                new HurtTargetAction(other.iD.value, 4, HurtSource.Weapon));

            // The orc at (3,3), diagonal to the protector, keeps its 15. The orc at (4,4), outside
            // the protector's eight neighbours, drops from 15 to 10. Both protectors' values are
            // written as 14 minus what each lost.
            Assert.Equal(15, near.health.value);
            Assert.Equal(10, far.health.value);
            Assert.Equal(14 - 3, protector.health.value);
            Assert.Equal(14 - 2, other.health.value);
        }

        /// <summary>
        /// A timer at 1 makes the next enemy turn fire it.
        /// </summary>
        static void TickTimerToOne(IGameOrSimEntity card) => card.ReplaceChannelling(1);

        [Fact]
        public void BossTimersSwapEmpowerAndBringStyxBack()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            var banshee = OnBoard(game, "banshee", 3, 3);
            TickTimerToOne(banshee);
            // The banshee fires: it costs 3 health (20 to 17), the hero ends on (3,3) and the
            // banshee on (1,1), and its timer restarts at 2.
            Run(game, EnemyTurn(hero, banshee, game));
            Assert.Equal(17, hero.health.value);
            Assert.Equal(BoardLocation.Create(3, 3), hero.boardLocation.location);
            Assert.Equal(BoardLocation.Create(1, 1), banshee.boardLocation.location);
            Assert.Equal(2, banshee.channelling.value);

            var rahotep = OnBoard(game, "rahotep", 0, 4);
            var mummy = OnBoard(game, "mummy", 4, 4, false);
            mummy.ReplaceHealth(5, 12);
            TickTimerToOne(rahotep);
            // Rahotep's firing flips the face-down mummy, gives it +1 attack and heals it from 5
            // to 8.
            Run(game, EnemyTurn(hero, rahotep, game));
            Assert.True(mummy.isCardFlipped);
            Assert.Equal(1, mummy.attackValueModifier.modifier);
            Assert.Equal(8, mummy.health.value);

            var styx = OnBoard(game, "styx", 4, 0);
            TickTimerToOne(styx);
            // Styx leaves the board and a zombie takes its square (4,0).
            Run(game, EnemyTurn(hero, styx, game));
            Assert.False(styx.hasBoardLocation);
            var zombie = game._GetCardsWithBoardLocation(BoardLocation.Create(4, 0)).Single();
            Assert.Equal("zombie", zombie.card.data.BaseID);

            // Destroying that zombie brings Styx back to (4,0), face up.
            Run(game, new DestroyCardAction(zombie.iD.value, DestroyCardReason.Other));
            Assert.Equal(BoardLocation.Create(4, 0), styx.boardLocation.location);
            Assert.True(styx.isCardFlipped);

            var coelescus = OnBoard(game, "coelescus", 4, 3);
            TickTimerToOne(coelescus);
            // The hero now stands on (3,3), and coelescus holds (4,3), one of its four neighbours.
            // Tactical regroups fill the other three.
            Run(game, EnemyTurn(hero, coelescus, game));
            // Sorting by GetSortIndex gives a fixed order to compare against.
            var regroups = game._GetCardsWithCardArea(CardArea.Board).Where(c => c.card.data.BaseID == "tacticalRegroup")
                .Select(c => c.boardLocation.location).OrderBy(l => l.GetSortIndex());
            Assert.Equal(new[] { BoardLocation.Create(2, 3), BoardLocation.Create(3, 2), BoardLocation.Create(3, 4) }, regroups);
        }

        [Fact]
        public void HealerHealsOnlyForEnoughEmeralds()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            hero.ReplaceHealth(5, 20);
            var healer = OnBoard(game, "healer", 1, 2);
            var behavior = healer.card.data.GenerateCardBehaviorFromData();

            game.ReplaceCollectedGold(9);
            // With 9 emeralds the healer does nothing and takes nothing.
            Run(game, behavior.OnInteraction(hero, healer, game).ToArray());
            Assert.Equal(5, hero.health.value);
            Assert.Equal(9, game.collectedGold.value);

            // With 12 emeralds it heals 10 (5 to 15) and takes 10 (12 to 2).
            game.ReplaceCollectedGold(12);
            Run(game, behavior.OnInteraction(hero, healer, game).ToArray());
            Assert.Equal(15, hero.health.value);
            Assert.Equal(2, game.collectedGold.value);
        }

        [Fact]
        public void VicariousShameHurtsMonstersThatAttackForNothing()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            var trinket = game.CreateCard(new CardDataID("vicariousShame"));
            Run(game, ((IEquipableGearCardBehavior)trinket.card.data.GenerateCardBehaviorFromData()).OnAfterEquip(hero, trinket, game).ToArray());
            var shaman = OnBoard(game, "shaman", 1, 2);
            var orc = OnBoard(game, "orc", 2, 1);

            // The orc's 3-point attack reaches the hero (20 to 17) and leaves the shaman at 6.
            Run(game, new EnemyAttackAction(3, orc.iD.value, hero.iD.value, AttackType.CloseRange, ProjectileType.Arrow));
            Assert.Equal(6, shaman.health.value);
            // The shaman's 0-point attack costs the shaman 5 (6 to 1).
            Run(game, new EnemyAttackAction(0, shaman.iD.value, hero.iD.value, AttackType.CloseRange, ProjectileType.Arrow));
            Assert.Equal(1, shaman.health.value);
            Assert.Equal(13, orc.health.value);
            Assert.Equal(17, hero.health.value);
        }

        [Fact]
        public void UnlockedWeaponsStrikeHarderOrWider()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            hero.ReplaceAttackValue(2, AttackType.CloseRange, false, false);
            var sleeper = OnBoard(game, "orc", 1, 2);
            var awake = OnBoard(game, "orc", 2, 1);
            var blade = game.CreateCard(new CardDataID("nightmareBlade"));
            var bladeBehavior = (IWeaponCardBehavior)blade.card.data.GenerateCardBehaviorFromData();
            // This puts the orc at (1,2) to sleep for 2, so the blade's two hits differ only in
            // sleep.
            Run(game, new SleepAction(sleeper.iD.value, 2));
            Run(game, bladeBehavior.OnAttackHits(hero, blade, sleeper, game, AttackType.CloseRange).ToArray());
            Run(game, bladeBehavior.OnAttackHits(hero, blade, awake, game, AttackType.CloseRange).ToArray());
            // With hero attack 2, the blade takes the sleeper from 15 to 5 and the awake orc only
            // from 15 to 13.
            Assert.Equal(5, sleeper.health.value);
            Assert.Equal(13, awake.health.value);

            var staff = game.CreateCard(new CardDataID("focusStaff"));
            var staffBehavior = (IWeaponCardBehavior)staff.card.data.GenerateCardBehaviorFromData();
            hero.AddDefenseValue(2);
            // At defense 2 the staff hits only the target (13 to 11), and the sleeper stays at 5.
            Run(game, staffBehavior.OnAttackHits(hero, staff, awake, game, AttackType.CloseRange).ToArray());
            Assert.Equal((5, 11), (sleeper.health.value, awake.health.value));
            hero.ReplaceDefenseValue(3);
            Run(game, staffBehavior.OnAttackHits(hero, staff, awake, game, AttackType.CloseRange).ToArray());
            // At defense 3 the same hit also reaches the sleeper, costing each 2 (5 to 3, 11 to
            // 9).
            Assert.Equal((3, 9), (sleeper.health.value, awake.health.value));
        }

        [Fact]
        public void UnlockedScrollsEquipFromTheDeckAndCopySpells()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            var armor = CardUtils.CreateCardInDrawPile(game, new CardDataID("bodyArmor"));
            var hammer = CardUtils.CreateCardInDrawPile(game, new CardDataID("hammer"));
            var spell = CardUtils.CreateCardInDrawPile(game, new CardDataID("rearrangement"));
            // Armor and spell are equipped while the hammer stays in the draw pile for the scroll
            // to find.
            Run(game, new MoveCardToHeroGearAction(armor.iD.value), new MoveCardToHeroGearAction(spell.iD.value));
            var anvil = OnBoard(game, "hammerAndAnvil", 1, 2);

            Run(game, ((BasicScrollCardBehavior)anvil.card.data.GenerateCardBehaviorFromData()).OnCast(hero, anvil, game).ToArray());
            Assert.Equal(CardArea.HeroGearWeapon, hammer.cardArea.Area);
            // Casting hammerAndAnvil moves the hammer into the weapon slot and gives the equipped
            // armor +3 defense.
            Assert.Equal(3, armor.defenseValueModifier.modifier);

            var doublecast = OnBoard(game, "doublecast", 2, 1);
            Run(game, ((BasicScrollCardBehavior)doublecast.card.data.GenerateCardBehaviorFromData()).OnCast(hero, doublecast, game).ToArray());
            // Doublecast's copy is told apart from the original spell by reference. It carries
            // quality modifier 1 and is ethereal.
            var copy = game._GetCardsWithCardArea(CardArea.HeroGearWeapon).Single(c => c.card.data.BaseID == "rearrangement" && c != spell);
            Assert.Equal(1, copy.card.data.QualityModifier);
            Assert.True(copy.isEthereal);
        }

        [Fact]
        public void RearrangementTeleportsDrawACardOntoTheSpotLeft()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            var knife = CardUtils.CreateCardInDrawPile(game, new CardDataID("knife"));
            var spell = CardUtils.CreateCardInDrawPile(game, new CardDataID("rearrangement"));

            // Before the spell is equipped, a teleport draws nothing and the knife stays in the
            // pile.
            Run(game, new MoveCardOnBoardAction(hero.iD.value, BoardLocation.Create(3, 3), MoveReason.Teleport));
            Assert.Equal(CardArea.HeroDrawPile, knife.cardArea.Area);

            Run(game, new RequestEquipCardAction(spell.iD.value));
            // Equipping rearrangement sets the teleport counter to 2.
            Assert.Equal(2, hero.teleportCounter.value);
            Run(game, new MoveCardOnBoardAction(hero.iD.value, BoardLocation.Create(0, 0), MoveReason.Teleport));
            // The next teleport draws the knife onto (3,3), the square the hero left.
            Assert.Equal(BoardLocation.Create(3, 3), knife.boardLocation.location);
        }

        [Fact]
        public void BlessedHammerStrikesItsNeighboursOnlyBehindAHammer()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            var aura = OnBoard(game, "blessedHammer", 1, 2);
            var orc = OnBoard(game, "orc", 1, 3);
            var behavior = aura.card.data.GenerateCardBehaviorFromData();
            var knife = CardUtils.CreateCardInDrawPile(game, new CardDataID("knife"));
            Run(game, new MoveCardToHeroGearAction(knife.iD.value));
            // With only a knife equipped, the hook returns null, not an empty sequence, so
            // Assert.Null is the check.
            Assert.Null(behavior.OnBeforeEnemyTurnWhileOnBoardAndFlipped((GameEntity)hero, aura, game));

            var hammer = CardUtils.CreateCardInDrawPile(game, new CardDataID("hammer"));
            Run(game, new MoveCardToHeroGearAction(hammer.iD.value));
            Run(game, behavior.OnBeforeEnemyTurnWhileOnBoardAndFlipped((GameEntity)hero, aura, game).ToArray());
            // Behind a hammer, the aura costs the orc at (1,3) 4 health (15 to 11) and leaves the
            // hero at 20.
            Assert.Equal(11, orc.health.value);
            Assert.Equal(20, hero.health.value);
        }

        [Fact]
        public void DefeatedMonstersLeaveACardOrDrawTheNextMonster()
        {
            var game = NewGame();
            Hero(game, 20);
            var orc = CardUtils.CreateCardInDrawPile(game, new CardDataID("orc"));
            var nextRat = CardUtils.CreateCardInDrawPile(game, new CardDataID("packRat"));
            var rat = OnBoard(game, "packRat", 2, 2);
            var kidnapper = OnBoard(game, "kidnapper", 3, 3);

            // Both destructions run in one sequence.
            Run(game, new DestroyCardAction(rat.iD.value, DestroyCardReason.Other), new DestroyCardAction(kidnapper.iD.value, DestroyCardReason.Other));

            // The orc, created first, is drawn onto the pack rat's square (2,2), while the second
            // pack rat stays in the enemy draw pile. The kidnapper leaves a brother at (3,3).
            Assert.Equal(BoardLocation.Create(2, 2), orc.boardLocation.location);
            Assert.Equal(CardArea.EnemyDrawPile, nextRat.cardArea.Area);
            Assert.Equal("brother", game._GetCardsWithBoardLocation(BoardLocation.Create(3, 3)).Single().card.data.BaseID);
        }

        [Fact]
        public void BossComesBackForEachPhaseWithMoreMonstersThenFalls()
        {
            var game = NewGame();
            Hero(game, 20);
            // Floor, room and a fixed seed set up the boss room so its rolls repeat between runs.
            game.SetFloor(7, 8);
            game.SetRoom(0, 1, true);
            game.SetFloorSeed(1);
            var banshee = OnBoard(game, "banshee", 2, 2);
            // Every phase but the last is checked: 25 damage moves the banshee to the next phase,
            // resets it to 25 and returns it to the enemy draw pile.
            for (var phase = 1; phase < BansheeCardBehavior.NumPhasesStatic; phase++)
            {
                Run(game, new ModifyHealthAction(banshee.iD.value, -25, false, HurtType.Regular));
                Assert.Equal(phase, banshee.bossPhase.phase);
                Assert.Equal(25, banshee.health.value);
                Assert.Equal(CardArea.EnemyDrawPile, banshee.cardArea.Area);
                // The armored orc total is triangular: 1 after phase 1, 3 after phase 2, 6 after
                // phase 3. Phase n adds n orcs.
                Assert.Equal(phase * (phase + 1) / 2, game._GetCardsWithCardArea(CardArea.EnemyDrawPile).Count(c => c.card.data.BaseID == "armoredOrc"));
                // The banshee is put back on (2,2) so the next hit can reach it.
                banshee.MoveCardToBoard(game, BoardLocation.Create(2, 2));
            }

            var orc = OnBoard(game, "orc", 0, 0);
            // The final hit destroys the banshee and the orc on the board with it.
            Run(game, new ModifyHealthAction(banshee.iD.value, -25, false, HurtType.Regular));
            Assert.True(orc.isDestroyed);
            Assert.True(banshee.isDestroyed);
        }

        [Fact]
        public void CowardlyMonstersRetreatWhenAttackedAndBreakMoraleHurtsTheDeck()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            // This sets room values the retreat and the trinket run against.
            game.SetRoom(0, 3, false);
            var trinket = game.CreateCard(new CardDataID("breakMorale"));
            Run(game, ((IEquipableGearCardBehavior)trinket.card.data.GenerateCardBehaviorFromData()).OnAfterEquip(hero, trinket, game).ToArray());
            var orc = CardUtils.CreateCardInDrawPile(game, new CardDataID("orc"));
            var wizard = OnBoard(game, "wizard", 1, 2);

            // Attacking the wizard sends it back to the enemy draw pile. With breakMorale
            // equipped, the orc in the deck loses 3 (15 to 12).
            Run(game, ((IAttackableByHeroCardBehavior)wizard.card.data.GenerateCardBehaviorFromData()).OnAfterGettingAttackedByHero(hero, wizard, game).ToArray());

            Assert.Equal(CardArea.EnemyDrawPile, wizard.cardArea.Area);
            Assert.Equal(12, orc.health.value);
        }

        // Behind the edition check: the run is built as GameStateService.CreateDungeonRunDefault
        // builds it and the room scene is opened directly.
        static GameContext OpenRoom(string tower, int floor)
        {
            // A fresh GUID folder under the temp path, with its s0 subfolder, keeps each opened
            // room's files apart from other calls and tests.
            Godot.OS.UserDataDir = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), "cardstuff-towers-" + global::System.Guid.NewGuid());
            global::System.IO.Directory.CreateDirectory(global::System.IO.Path.Combine(Godot.OS.UserDataDir, "s0"));
            GameStateService.SetDungeonRun(GameStateService.CreateDungeonRunDefault("rogue", tower, 0, RunAccessibilityOptions.Default,
                StartingDeckBuilder.GetDefaultDeckID("rogue"), 11).GoToFloor(floor));
            // A new shared Contexts gives the scene an empty game context, which Dispose later
            // clears.
            Contexts.sharedInstance = new Contexts();
            // Maps the root scene path to IngameScene so ChangeScene loads the in-game scene.
            Godot.SceneTree.SceneTable["res://scenes/root.tscn"] = typeof(IngameScene);
            var tree = new Godot.SceneTree();
            tree.ChangeScene("res://scenes/root.tscn");
            tree.Init();
            var game = Contexts.sharedInstance.game;
            // Steps the tree at 1/60 s per frame, for at most 3000 frames, until the room reaches
            // its main phase.
            for (var frame = 0; frame < 3000 && !(game.hasRoomPhase && game.roomPhase.phase == RoomPhase.Main); frame++)
                tree.Iteration(1 / 60f);
            // The message names the tower and floor that failed to reach the main phase.
            Assert.True(game.roomPhase.phase == RoomPhase.Main, $"{tower} floor {floor}");
            return game;
        }

        [Fact]
        public void EachTowersFirstRoomAndBossFloorBuild()
        {
            // For each of the five towers, floor 0 must have enemies and the last floor, NumFloors
            // minus one, must have a boss.
            foreach (var tower in new[] { "gatheringTower", "cemeteryTower", "desertTower", "shiftingTower", "darkTower" })
            {
                var first = OpenRoom(tower, 0);
                Assert.NotEmpty(first._GetEnemyCardsOnBoard(false));
                var boss = OpenRoom(tower, DungeonRunBuilder.NumFloors(tower) - 1);
                Assert.Contains(boss._GetEnemyCardsOnBoard(false), e => e.isBoss);
            }
        }

        [Fact]
        public void TheRopeQuestRunsFromTheClimbingRopeToTheSkippedFloorsReward()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            // The run is built as in OpenRoom, with a unique data folder, but no scene is opened.
            Godot.OS.UserDataDir = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), "cardstuff-rope-" + global::System.Guid.NewGuid());
            global::System.IO.Directory.CreateDirectory(global::System.IO.Path.Combine(Godot.OS.UserDataDir, "s0"));
            var drs = GameStateService.CreateDungeonRunDefault("rogue", "gatheringTower", 0, RunAccessibilityOptions.Default,
                StartingDeckBuilder.GetDefaultDeckID("rogue"), 11);
            game.SetDungeonRunDeck(drs.Deck);
            var quests = QuestBuilder.PickQuestBuilder(drs.TargetID);
            var meta = MetaSaveSystem.LoadOrDefault();
            // Before the trigger is recorded, floor 0 offers no pre-main mezzanine.
            Assert.Empty(quests.GetPreMainMezzanines(drs, meta, 0));

            // The trigger name is built from target, difficulty and hero class. Once it is in
            // meta, exactly one mezzanine appears and places the climbing rope.
            meta = meta.AddMiscTrigger(TheRopeQuestTemplate.BuildTriggerName(drs.TargetID, drs.Difficulty, drs.HeroClass));
            quests.GetPreMainMezzanines(drs, meta, 0).Single().Build(drs, game, new CardDataID("stairs"));
            var rope = game._GetCardsWithCardArea(CardArea.Board).Single(c => c.card.data.BaseID == "climbingRope");
            Run(game, ((BasicLootCardBehavior)rope.card.data.GenerateCardBehaviorFromData()).OnCollect(hero, rope, game).ToArray());
            // Collecting the rope puts theRope in the quest area.
            Assert.Equal("theRope", game._GetCardsWithCardArea(CardArea.Quests).Single().card.data.BaseID);

            // skipped carries the game deck after collection, while drs still holds the deck from
            // before the rope.
            var skipped = drs.SetDeck(game.dungeonRunDeck.cards);
            Assert.Empty(quests.GetAfterMainMezzanines(drs));
            // Neither the old deck nor the new deck one floor on gives a reward.
            Assert.Empty(quests.GetAfterMainMezzanines(skipped.GoToFloor(1)));
            var reward = NewGame();
            // Only the skipped run at its own floor builds the reward room: two unidentified loot,
            // emerald20 and a cell key.
            quests.GetAfterMainMezzanines(skipped).Single().Build(skipped, reward, new CardDataID("stairs"));
            var loot = reward._GetCardsWithCardArea(CardArea.Board).Select(c => c.card.data.BaseID).ToList();
            Assert.Equal(2, loot.Count(id => id == "unidentifiedLoot"));
            Assert.Contains("emerald20", loot);
            Assert.Contains("cellKey", loot);
        }

        [Fact]
        public void AtonementAndSamsonsSwordConsumeSins()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            var sword = CardUtils.CreateCardInDrawPile(game, new CardDataID("samsonsSword"));
            Run(game, new MoveCardToHeroGearAction(sword.iD.value));
            var behavior = (IWeaponCardBehavior)sword.card.data.GenerateCardBehaviorFromData();
            var deckSin = CardUtils.CreateCardInDrawPile(game, new CardDataID("rashness"));
            var orc = OnBoard(game, "orc", 1, 2);

            // With one sin in the deck, the sword consumes nothing and gains no attack.
            Run(game, behavior.OnBeforeAttack(hero, sword, orc, game).ToArray());
            Assert.False(deckSin.isDestroyed);
            Assert.False(sword.hasAttackValueModifier);

            var secondSin = CardUtils.CreateCardInDrawPile(game, new CardDataID("rashness"));
            Run(game, behavior.OnBeforeAttack(hero, sword, orc, game).ToArray());
            // With two sins, both are destroyed and the sword gains +6 attack, and Sticky reports
            // 1.
            Assert.True(deckSin.isDestroyed && secondSin.isDestroyed);
            Assert.Equal(6, sword.attackValueModifier.modifier);
            Assert.Equal(1, behavior.Sticky(sword, game));

            var sins = new[] { OnBoard(game, "rashness", 3, 3, false), OnBoard(game, "rashness", 4, 4, false) };
            var atonement = OnBoard(game, "atonement", 2, 1);
            Run(game, ((BasicScrollCardBehavior)atonement.card.data.GenerateCardBehaviorFromData()).OnCast(hero, atonement, game).ToArray());
            Assert.All(sins, sin => Assert.True(sin.isDestroyed));
            // Atonement destroys both face-down sins on the board. The orc's 15 drops by 4 per
            // sin: 15 minus 2 times 4 is 7.
            Assert.Equal(15 - 2 * 4, orc.health.value);
        }

        [Fact]
        public void TriboelectricityStrikesThroughLootAsOftenAsThereIsLoot()
        {
            var game = NewGame();
            var hero = Hero(game, 20);
            var trinket = CardUtils.CreateCardInDrawPile(game, new CardDataID("triboelectricity"));
            var behavior = (BasicTrinketCardBehavior)trinket.card.data.GenerateCardBehaviorFromData();
            // The trinket is moved to the trinket area before OnAfterEquip runs.
            Run(game, new MoveCardToTrinketsAction(trinket.iD.value));
            Run(game, behavior.OnAfterEquip(hero, trinket, game).ToArray());
            var orc = OnBoard(game, "orc", 1, 4);
            Run(game, behavior.OnTurnEndWhileOnBoardAndFlippedOrTrinket(hero, trinket, game).ToArray());
            // With no loot on the board, turn end leaves the orc at 15.
            Assert.Equal(15, orc.health.value);

            OnBoard(game, "emerald01", 1, 2);
            OnBoard(game, "emerald01", 1, 3);
            Run(game, behavior.OnTurnEndWhileOnBoardAndFlippedOrTrinket(hero, trinket, game).ToArray());
            // The two emeralds in the orc's row each add one strike: 15 to 13, and the hero stays
            // at 20.
            Assert.Equal(13, orc.health.value);
            Assert.Equal(20, hero.health.value);
        }

        [Fact]
        public void MajesticArmorSurroundsTheHeroWithVanityAndZealotsLeaveASarcophagus()
        {
            var game = NewGame();
            Hero(game, 20);
            var orc = OnBoard(game, "orc", 1, 2);
            var armor = CardUtils.CreateCardInDrawPile(game, new CardDataID("majesticArmor"));
            var zealot = OnBoard(game, "zealot", 3, 3);

            // Equipping the armor and destroying the zealot run in one sequence.
            Run(game, new RequestEquipCardAction(armor.iD.value), new DestroyCardAction(zealot.iD.value));

            var vanity = game._GetCardsWithCardArea(CardArea.Board).Where(c => c.card.data.BaseID == "vanity")
                .Select(c => c.boardLocation.location).OrderBy(l => l.GetSortIndex());
            // Vanity fills (0,1), (1,0) and (2,1). The orc keeps (1,2), the fourth square around
            // (1,1), and the zealot leaves a sarcophagus at (3,3).
            Assert.Equal(new[] { BoardLocation.Create(0, 1), BoardLocation.Create(1, 0), BoardLocation.Create(2, 1) }, vanity);
            Assert.Equal(BoardLocation.Create(1, 2), orc.boardLocation.location);
            Assert.Equal("sarcophagus", game._GetCardsWithBoardLocation(BoardLocation.Create(3, 3)).Single().card.data.BaseID);
        }
    }
}
