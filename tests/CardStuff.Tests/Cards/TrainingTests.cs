using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Service;
using CardStuff.Tests.Game;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Godot;
using Xunit;

namespace CardStuff.Tests.Cards
{
    [Collection("ContextIDCreator")]
    public class TrainingTests
    {
        // As World.Run, with the interceptors of the cards taking part.
        internal static void Run(IGameOrSimContext context, params IActionData[] actions)
        {
            var executor = new ActionExecutor(new ActionExecutorStreamData(new SequenceAction(actions),
                new ActionExecutionContext(context, ActionQueueName.Game)), _ => true);
            for (var tick = 1; !executor.Exec(); tick++)
            {
                Assert.True(tick < 5000);
                var game = (GameContext)context;
                game.ReplaceIngameTick(tick);
                foreach (var e in game.GetEntities().Where(e => e.hasCardMove))
                    e.ReplaceCardMoveFraction(1);
            }
        }

        internal static IGameOrSimEntity Card(GameContext game, string id, CardArea area, int row = -1, int col = -1)
        {
            var card = game.CreateCard(new CardDataID(id));
            if (row >= 0) card.MoveCardToBoard(game, BoardLocation.Create(row, col));
            else card.AddCardArea(area);
            card.isCardFlipped = true;
            return card;
        }

        // The game as the host runs it, from the main menu; each state is then opened in the ingame
        // scene as the game opens it, and the errors the game raises are collected.
        internal static readonly List<Exception> Errors = new List<Exception>();

        static TrainingTests() => GD.UnhandledException += (_, a) => Errors.Add(a.Exception);

        internal static GameHost Host()
        {
            // A host of an earlier test may have left its scene's entities behind: start as the
            // program starts, from empty contexts.
            MyContextsExtensions.TeardownContextsOnly();
            var dir = AppContext.BaseDirectory;
            while (!global::System.IO.File.Exists(Path.Combine(dir, "project.godot"))) dir = Path.GetDirectoryName(dir);
            var host = new GameHost(dir, Path.Combine(Path.GetTempPath(), "cardstuff-cards-" + Guid.NewGuid().ToString("N")));
            host.Run("tick 5");
            return host;
        }

        internal static void Open(GameHost host, IGameState state, string name)
        {
            Errors.Clear();
            // Saved first, as the training cellar and the video reload do, so no earlier room is
            // restored in its place.
            if (state is PuzzleGameState puzzle) SaveSystem.SavePuzzle(GameStateService.SetPuzzle(puzzle));
            else SaveSystem.SaveVideo(GameStateService.SetVideo((VideoGameState)state));
            host.Tree.ChangeScene("res://scenes/root.tscn");
            Settle(host);
            Assert.True(Errors.Count == 0, name + ": " + string.Join("\n", Errors));
            Assert.IsType<IngameScene>(host.Tree.CurrentScene);
        }

        // Runs frames until the game's action queue has nothing left to do, as a player waits
        // before the next click.
        static void Settle(GameHost host)
        {
            host.Run("tick 2");
            for (var frame = 0; frame < 3000 && ActionService.AreQueueActionsExecuting(Contexts.sharedInstance.game); frame++)
                host.Run("tick 1");
        }

        // A click on a card, or on the tile of an empty spot (the hero steps there), as a player clicks.
        static void Click(GameHost host, BoardLocation location)
        {
            var scene = host.Tree.CurrentScene;
            Press(host, scene.GetNode("%Cards").GetChildren().OfType<CardNode>()
                .FirstOrDefault(n => n.Entity != null && n.Entity.hasCard && n.Entity.hasBoardLocation && n.Entity.boardLocation.location == location)
                ?? (Control)Tile(scene, location));
            Settle(host);
        }

        // A mouse press and release on a card's or tile's input catcher.
        internal static void Press(GameHost host, Control control)
        {
            foreach (var pressed in new[] { true, false })
                host.Tree.Root.Input(new InputEventMouseButton { ButtonIndex = (int)ButtonList.Left, Pressed = pressed }, control.GetNode<Control>("%InputCatcher"));
        }

        // The scene's tile node of a board location, found by the tile's position.
        internal static BoardLocationNode Tile(Node scene, BoardLocation location) =>
            scene.GetNode("%BoardLocations").GetChildren().OfType<BoardLocationNode>().Single(n =>
                (n.RectPosition + n.RectSize / 2).DistanceTo(((GameEntity)Contexts.sharedInstance.game._GetBoardLocationEntity(location)).position.value) < 1);

        // Plays a training from its first room by clicks, one string per room ("31" is the spot in
        // row 3, column 1; an empty spot steps the hero there), the last click on the room's door;
        // the training is then beaten in the meta save (given fewer rooms, the next room is open).
        // From a later room, the training is opened there, as the game resumes a saved training.
        static MetaSaveStateV10 Play(string target, string hero, params string[] rooms) => Play(target, hero, 0, rooms);

        static MetaSaveStateV10 Play(string target, string hero, int first, params string[] rooms)
        {
            var host = Host();
            Open(host, new PuzzleGameState(target, first, hero), target);
            rooms = new string[first].Concat(rooms).ToArray();
            for (var index = first; index < rooms.Length; index++)
            {
                Assert.Equal(index, ((PuzzleGameState)GameStateService.Get()).Index);
                foreach (var click in rooms[index].Split(' '))
                    Click(host, BoardLocation.Create(click[0] - '0', click[1] - '0'));
                Assert.False(Contexts.sharedInstance.game.isRunLost, target + " " + index);
                host.Run("tick 120");
                Settle(host);
            }
            Assert.Empty(Errors);
            if (rooms.Length < PuzzleBuilder.NumPuzzles(target))
            {
                Assert.Equal(rooms.Length, ((PuzzleGameState)GameStateService.Get()).Index);
                return null;
            }
            Assert.Null(GameStateService.Get());
            var meta = MetaSaveSystem.LoadOrDefault();
            Assert.True(meta.IsBeat(hero, target, 0));
            return meta;
        }

        [Fact]
        public void EveryRoomOfEveryTrainingBuilds()
        {
            var host = Host();
            foreach (var (target, hero) in new[] { ("tutorialKnightA", "knight"), ("tutorialRogueA", "rogue"), ("tutorialMageA", "mage"),
                         ("fortOfChange", "knight"), ("tutorialRogueB", "rogue"), ("tutorialMageB", "mage") })
            {
                for (var index = 0; index < PuzzleBuilder.NumPuzzles(target); index++)
                {
                    var state = new PuzzleGameState(target, index, hero);
                    Open(host, state, target + " " + index);
                    Assert.Equal(hero, Contexts.sharedInstance.game.heroEntity.card.data.BaseID);
                    // The winged key's progress counts down from this number.
                    Assert.Equal(PuzzleBuilder.NumMonsters(state), Contexts.sharedInstance.game._GetEnemyCardsOnBoard(false).Count());
                }
            }
        }

        [Fact]
        public void TheKnightsTrainingsAreSolvedAsTheirHintsSay()
        {
            var meta = Play("tutorialKnightA", "knight",
                // The three illusory walls dissolve, then the door.
                "34 41 10 01",
                // The knife breaks both barrels, the shield is put on, and two knife blows fell
                // the skelegnon, whose one blow the shield takes.
                "20 31 22 02 33 33 24",
                // The knife breaks the barrel before the rusty sword, which, equipped last, fells
                // the skelegnon in one blow; the knife breaks two more barrels, the shield is put
                // on, the hammer's slow blow fells the sentry after the shield took its blow, the
                // knife's last use breaks the barrel before the door.
                "03 01 00 30 41 42 32 22 42 34 24",
                // Sword; a step aside to face one skelegnon at a time before each blow (each sword
                // fells one), the next sword picked up where the followers can't strike.
                "31 20 21 11 30 31 34 44 03 22 04",
                // Only flipped skelegnons strike: the lower sword frees the lower one, the upper
                // ones come one by one, each felled by the sword picked up in the way.
                "32 42 34 10 12 02 14 02 24");
            Assert.True(MetaProgressionService.IsEmbarkTargetUnlocked(meta, "knight", "fortOfChange"));
            Play("fortOfChange", "knight",
                // Knife, rusty sword, breastplate; the rusty sword fells the chasing skelegnon, the
                // shield is put on, the knife breaks the barrels while the orc chases round the
                // walls to the sword; the sword and two knife blows fell the orc.
                "32 31 30 32 01 10 20 04 02 02 02 44",
                // Breastplate, knife, the barrel behind; the orc and skeleton follow into the
                // corner while the hero slips round to the three scrolls, whose fire leaves both
                // to the knife.
                "41 40 30 24 14 13 03 34 34 41 01",
                // Not the corner sword that traps: the shield (it takes the skeleton's blow), the
                // hammer past the orc and its slow blow on it, the sword and the scroll's fire,
                // then a sword blow fells each skeleton.
                "01 33 32 34 44 32 40 22 04");
        }

        [Fact]
        public void TheRoguesBasicTrainingIsSolvedAsItsHintsSay()
        {
            Play("tutorialRogueA", "rogue",
                // A shuriken, a step back to throw it from afar; the next one fells the skeleton
                // that came close. A bare-handed blow at the barrel lets the others come; each is
                // felled by two shurikens, the first thrown from afar.
                "32 42 22 43 32 24 03 01 20 22 21 30 40 20 30 04",
                // The whip swaps with the skeleton and puts it to sleep, the shuriken and a
                // second lash fell it; a lash swaps past the barrel to the rapier, which fells
                // the archer in one blow, the last lash swaps past the barrel before the door.
                "41 21 11 31 21 02 01 00 21 34 04",
                // The whip swaps with the skelegnon, the dagger and the rapier on the way; the
                // rapier and a dagger fell the orc, the shield and the other dagger come next,
                // the dagger blunts the skelegnon, two lashes fell it, the last swaps past the
                // barrel.
                "21 22 32 33 22 22 43 42 32 32 42 34 24");
        }

        [Fact]
        public void TheMagesBasicTrainingIsSolvedAsItsHintsSay()
        {
            Play("tutorialMageA", "mage",
                // The missile, cast from out of the barrel's column, breaks the I-barrel; Owl Vision
                // flips the Ring Of Fire scroll and casts it from afar: it fells the three skelegnons.
                "21 10 41 42 13 02",
                // Robe; each missile cast gains focus, the first skelegnon's blow takes some; at
                // focus 3 the imbued staff fells the other in one blow, the exerted staff the sentry.
                "30 20 21 10 11 20 01 03 13 23 24 34 44",
                // Chain lightning on the hero breaks the only exit, the second cast beside the
                // barrels sets them off; the other lightning fells the last skelegnon.
                "10 00 00 14 14 34 33 33 40");
        }

        [Fact]
        public void TheMagesAdvancedTrainingIsSolvedAsItsHintsSay()
        {
            // The second room can't be played: picking up the flame wall puts the hero in the
            // orc's row, where every cast of it burns him, and no other cast reaches the orc, the
            // only way on.
            Play("tutorialMageB", "mage",
                // Fire first, while the deck is empty; the missile, once cast, is in the deck, and
                // the poison re-draws it: a missile fells each of two sentries, fire and poison the third.
                "21 22 40 23 23 00 30");
            Play("tutorialMageB", "mage", 2,
                // The staff frees the robe, whose Teleport Charges reach the shrine: it flips every
                // card; the illusory walls dissolve before the blink wand. A teleport to where the
                // moving wall was, the vandal's cape breaks the pillars; the teleport back down
                // raises the wand to 8, whose shot from afar fells the lower sentry, the exerted
                // staff the upper one.
                "42 43 04 03 02 12 22 24 34 40 20 00 01");
        }

        [Fact]
        public void TheRoguesAdvancedTrainingsFirstTwoRoomsAreSolvedAsTheirHintsSay()
        {
            // The third room can't be played: each pushing dagger pushes once, and both pushes go
            // to the second dagger and the room's other half, so the trap draws no monster and the
            // orc outlasts the shuriken and the trap's barrels.
            Play("tutorialRogueB", "rogue",
                // Two illusory walls, the dagger, the third wall and the whip while the first
                // skelegnon follows; a lash swaps with another, the cloud is cast from the pocket
                // where none can strike; three lashes dodge while its poison fells the two, the
                // dagger fells the first.
                "30 30 20 40 20 10 00 03 04 22 12 02 03 14 13 04 14 43 42 11",
                // The bow breaks the O-barrel from afar; the powder keg bow's shot from afar puts
                // its barrel in the upper sentry's way, the potion of fire fells that one and
                // draws the used bow back, whose shot fells the other.
                "41 44 40 12 13 11 23 24 24 22 34");
        }

        [Fact]
        public void GearInterceptorsActOnlyWhileEquipped()
        {
            var game = World.NewGame();
            var hero = World.Hero(game, 10);
            var worn = Card(game, "attunedRobe", CardArea.HeroGearArmor);
            var packed = Card(game, "attunedRobe", CardArea.HeroDrawPile);
            var wand = Card(game, "blinkWand", CardArea.HeroGearWeapon);
            var monster = World.Monster(game, 5);

            Run(game, new CastSpellPlaceholderAction(), new AfterTeleportPlaceholderAction(monster.iD.value, BoardLocation.Create(0, 0)));
            Assert.Equal(2, worn.defenseValueModifier.modifier);
            Assert.False(packed.hasDefenseValueModifier);
            Assert.False(wand.hasAttackValueModifier);

            Run(game, new AfterTeleportPlaceholderAction(hero.iD.value, BoardLocation.Create(0, 0)));
            Assert.Equal(3, wand.attackValueModifier.modifier);
        }

        [Fact]
        public void OrionsBlessingBlessesBowsOnlyWhileFlippedOnTheBoard()
        {
            var game = World.NewGame();
            game.SetTurn(0);
            game.SetGlobalBuffs(new IBuff[0]);
            World.Hero(game, 10);
            var blessing = Card(game, "orionsBlessing", CardArea.Board, 0, 0);
            var bow = CardUtils.CreateCardInDrawPile(game, new CardDataID("powderKegBow"));
            var wand = CardUtils.CreateCardInDrawPile(game, new CardDataID("flameWand"));
            var laterBow = CardUtils.CreateCardInDrawPile(game, new CardDataID("powderKegBow"));

            Run(game, new RequestEquipCardAction(bow.iD.value), new RequestEquipCardAction(wand.iD.value));
            blessing.isCardFlipped = false;
            Run(game, new RequestEquipCardAction(laterBow.iD.value));

            Assert.Equal((1, -2), (bow.stickyOffset.offset, bow.attackValueModifier.modifier));
            Assert.False(wand.hasStickyOffset || wand.hasAttackValueModifier);
            Assert.False(laterBow.hasStickyOffset || laterBow.hasAttackValueModifier);
        }

        [Fact]
        public void RangedAttacksPlaceCardsOnlyOnEmptySpots()
        {
            var game = World.NewGame();
            var hero = World.Hero(game, 10, attack: 2);
            var bow = Card(game, "powderKegBow", CardArea.HeroGearWeapon);
            var near = World.Monster(game, 9, 1, 3);
            var far = World.Monster(game, 9, 4, 1);
            var behavior = (PowderKegBowCardBehavior)bow.card.data.GenerateCardBehaviorFromData();

            // In front of the near monster stands the hero's neighbour cell (1,2): a barrel goes
            // there. In front of the far one, (3,1), a wall stands in the way.
            var wall = World.Monster(game, 9, 3, 1);
            wall.isEnemy = false;
            Run(game, new SequenceAction(behavior.OnAttackHits(hero, bow, near, game, AttackType.Ranged)));
            Run(game, new SequenceAction(behavior.OnAttackHits(hero, bow, far, game, AttackType.Ranged)));

            Assert.Equal(7, near.health.value);
            Assert.Equal("oBarrel", game._GetCardsWithBoardLocation(BoardLocation.Create(1, 2)).Single().card.data.BaseID);
            Assert.Equal(new[] { wall }, game._GetCardsWithBoardLocation(BoardLocation.Create(3, 1)));

            var wand = Card(game, "flameWand", CardArea.HeroGearWeapon);
            var wandBehavior = (FlameWandCardBehavior)wand.card.data.GenerateCardBehaviorFromData();
            Run(game, new SequenceAction(wandBehavior.OnAttackHits(hero, wand, far, game, AttackType.Ranged)));
            var flames = game._GetAllCards().Where(c => c.card.data.BaseID == "lingeringFlame" && c.hasBoardLocation)
                .Select(c => c.boardLocation.location).OrderBy(l => l.GetSortIndex());
            Assert.Equal(new[] { BoardLocation.Create(4, 0), BoardLocation.Create(4, 2) }, flames);
        }

        [Fact]
        public void TheTrapAndTheShrineActOnTheBoardAroundThem()
        {
            var game = World.NewGame();
            game.SetTurn(0);
            game.SetGlobalBuffs(new IBuff[0]);
            var hero = World.Hero(game, 10);
            hero.AddCardArea(CardArea.Board);
            var trap = Card(game, "improvisedTrap", CardArea.Board, 2, 1);
            var wall = Card(game, "wall", CardArea.Board, 3, 1);
            var monster = CardUtils.CreateCardInDrawPile(game, new CardDataID("skelegnon"));
            var behavior = (ImprovisedTrapScrollCardBehavior)trap.card.data.GenerateCardBehaviorFromData();

            // The hero casts from (1,1), above the scroll; the scroll is gone when the trap is set.
            trap.MoveCardToGraveyard(game);
            Run(game, new SequenceAction(behavior.OnAfterCast(hero, trap.iD.value, 0, game, BoardLocation.Create(2, 1))));

            Assert.Equal(BoardLocation.Create(2, 1), monster.boardLocation.location);
            Assert.Equal(2, monster.sleeping.value);
            var barrels = game._GetAllCards().Where(c => c.card.data.BaseID == "oBarrel" && c.hasBoardLocation)
                .Select(c => c.boardLocation.location).OrderBy(l => l.GetSortIndex());
            Assert.Equal(new[] { BoardLocation.Create(2, 0), BoardLocation.Create(2, 2) }, barrels);

            monster.isCardFlipped = wall.isCardFlipped = false;
            var shrine = Card(game, "shrineRevelation", CardArea.Board, 4, 4);
            Run(game, new SequenceAction(shrine.card.data.GenerateCardBehaviorFromData().OnInteraction(hero, shrine, game)));
            Assert.True(monster.isCardFlipped && wall.isCardFlipped);
            Assert.True(shrine.isDestroyed);
        }

        [Fact]
        public void ExertStaffMultipliesOnlyWhenTheExertSucceeds()
        {
            var game = World.NewGame();
            var hero = World.Hero(game, 10, attack: 3);
            hero.AddDefenseValue(1);
            var staff = Card(game, "exertStaff", CardArea.HeroGearWeapon);
            var monster = World.Monster(game, 20);
            var behavior = (ExertStaffCardBehavior)staff.card.data.GenerateCardBehaviorFromData();

            Run(game, new SequenceAction(behavior.OnAttackHits(hero, staff, monster, game, AttackType.CloseRange)));
            Assert.Equal(17, monster.health.value);

            hero.ReplaceDefenseValue(2);
            Run(game, new SequenceAction(behavior.OnAttackHits(hero, staff, monster, game, AttackType.CloseRange)));
            Assert.Equal(11, monster.health.value);
        }

        [Fact]
        public void FireSpellsBurnTheirRowOrColumnAndTheFlameBurnsOutOnItsTimer()
        {
            var game = World.NewGame();
            var hero = (GameEntity)World.Hero(game, 10);
            hero.AddCardArea(CardArea.Board);
            var inRow = World.Monster(game, 10, 1, 3);
            var below = World.Monster(game, 10, 2, 0);
            var hidden = Card(game, "mimic", CardArea.Board, 4, 1);
            hidden.ReplaceHealth(10, 10);
            hidden.isCardFlipped = false;
            var wall = Card(game, "flameWall", CardArea.HeroGearWeapon);
            var wallBehavior = (FlameWallCardBehavior)wall.card.data.GenerateCardBehaviorFromData();

            Assert.False(wallBehavior.IsValidTarget(hero, wall, inRow, BoardLocation.Create(1, 3), game));
            Assert.True(wallBehavior.IsValidTarget(hero, wall, null, BoardLocation.Create(1, 0), game));
            Run(game, new SequenceAction(wallBehavior.OnCast(hero, wall, BoardLocation.Create(1, 0), game)));
            Assert.Equal(new[] { 7, 7, 10 }, new[] { hero.health.value, inRow.health.value, below.health.value });

            // The flame on (1,0) burns the monster below it, not the hero beside it, three turns long.
            var flame = game._GetCardsWithBoardLocation(BoardLocation.Create(1, 0)).Single();
            var flameBehavior = flame.card.data.GenerateCardBehaviorFromData();
            for (var turn = 0; turn < 3; turn++)
                Run(game, new SequenceAction(flameBehavior.OnEnemyTurn(hero, flame, game)));
            Assert.Equal(new[] { 7, 4 }, new[] { hero.health.value, below.health.value });
            Assert.True(flame.isDestroyed);

            var column = Card(game, "fireColumn", CardArea.HeroGearWeapon);
            var columnBehavior = (FireColumnCardBehavior)column.card.data.GenerateCardBehaviorFromData();
            Assert.False(columnBehavior.IsValidTarget(hero, column, inRow, BoardLocation.Create(1, 3), game));
            Assert.True(columnBehavior.IsValidTarget(hero, column, hero, BoardLocation.Create(1, 1), game));
            Run(game, new SequenceAction(columnBehavior.OnCast(hero, column, BoardLocation.Create(1, 1), game)));
            Assert.Equal(new[] { 7, 7, 5 }, new[] { hero.health.value, inRow.health.value, hidden.health.value });
            Assert.True(hidden.isCardFlipped);
        }
    }
}
