/*
 * Exercises card rules and whole runs of the game. The first tests build a room by hand and drive
 * card behaviors through Run, which completes card moves and projectiles at once so that each
 * action list ends within a bounded number of ticks. The later tests start the program through a
 * host, embark on a paltry-tower run for the knight and play it by clicking nodes, with Settle
 * waiting after each click until the room waits for the player. Tests in the ContextIDCreator
 * collection do not run in parallel with each other, and Dispose tears the contexts down after
 * each test.
 */
using System;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using Base.Utils;
using CardStuff.Service;
using CardStuff.Utils;
using CardStuff.Tests.Game;
using Core.Action;
using Core.Card;
using Xunit;

namespace CardStuff.Tests.Cards
{
    [Collection("ContextIDCreator")]
    public class DungeonRunTests : IDisposable
    {
        // The host's ingame scene leaves its entities in the shared contexts.
        public void Dispose() => MyContextsExtensions.TeardownContextsOnly();

        /// <summary>
        /// A board with a stone slot on every tile, no keys, gold or global buffs, and a face-up
        /// hero.
        /// </summary>
        static GameContext Room(out IGameOrSimEntity hero)
        {
            var game = World.NewGame();
            foreach (var l in BoardUtils.GetAll()) CardUtils.CreateBoardLocation(game, l, BoardLocationEntityComponent.Type.Stone);
            game.SetCollectedKeys(0);
            game.SetCollectedGold(0);
            game.SetGlobalBuffs(new IBuff[0]);
            hero = World.Hero(game, 10);
            hero.isCardFlipped = true;
            return game;
        }

        /// <summary>
        /// Places a card on a tile and turns it face up.
        /// </summary>
        static IGameOrSimEntity Place(GameContext game, string id, int row, int col)
        {
            var card = CardUtils.CreateCardOnBoard(game, new CardDataID(id), BoardLocation.Create(row, col));
            card.isCardFlipped = true;
            return card;
        }

        /// <summary>
        /// Recalculates reachability before asking the card's behavior for its interaction actions
        /// and running them.
        /// </summary>
        static void Interact(GameContext game, IGameOrSimEntity hero, IGameOrSimEntity card)
        {
            PathService.RecalculateReachableVia(game);
            Run(game, CardRepository.GenerateCardBehaviorFromData(card.card.data).OnInteraction(hero, card, game).ToArray());
        }

        /// <summary>
        /// World.Run, with moves and flying keys and emeralds arriving at once.
        /// </summary>
        static void Run(GameContext game, params IActionData[] actions)
        {
            var executor = new ActionExecutor(new ActionExecutorStreamData(new SequenceAction(actions),
                new ActionExecutionContext(game, ActionQueueName.Game)), _ => true);
            // Each tick moves every moving card to the end of its move and drops every projectile,
            // so moves, keys and emeralds arrive without waiting on animation; the run fails past
            // 1999 ticks.
            for (var tick = 1; !executor.Exec(); tick++)
            {
                Assert.True(tick < 2000);
                game.ReplaceIngameTick(tick);
                foreach (var e in game.GetEntities())
                {
                    if (e.hasCardMove) e.ReplaceCardMoveFraction(1);
                    if (e.hasProjectile) e.RemoveProjectile();
                }
            }
        }

        static bool CanInteract(GameContext game, IGameOrSimEntity card)
        {
            PathService.RecalculateReachableVia(game);
            // A non-null result means the card allows interaction in the current state.
            return CardRepository.GenerateCardBehaviorFromData(card.card.data).AllowsInteractionVia(card, null, null, game) != null;
        }

        [Fact]
        public void KeyIsKeptWithoutADoorAndOpensACellDoorLater()
        {
            var game = Room(out var hero);
            var key = Place(game, "cellKey", 1, 2);
            var cell = Place(game, "cellDoor", 2, 1);
            var barred = Place(game, "barredDoor", 0, 1);
            // Without a key the cell door cannot be opened.
            Assert.False(CanInteract(game, cell));

            // The key is collected even though no door is next to it, and it leaves the board.
            Interact(game, hero, key);
            Assert.Equal(1, game.collectedKeys.value);
            Assert.True(key.isDestroyed);
            Assert.True(CanInteract(game, cell));
            // The key opens a cell door but not a barred one.
            Assert.False(CanInteract(game, barred));

            Interact(game, hero, cell);
            // Opening the cell door spends the key.
            Assert.Equal(0, game.collectedKeys.value);
            Assert.True(cell.isDestroyed);
        }

        /// <summary>
        /// Single fails the test unless exactly one live card is on the tile.
        /// </summary>
        static IGameOrSimEntity At(GameContext game, int row, int col) =>
            game._GetCardsWithBoardLocation(BoardLocation.Create(row, col)).Single(c => !c.isDestroyed);

        [Fact]
        public void ChestsTurnIntoEmeraldsWhenBrokenOrAfterTwoKills()
        {
            var game = Room(out var hero);
            var rusty = Place(game, "rustyChest", 1, 2);
            // 9 damage destroys the rusty chest, which leaves emeralds worth 20 on its tile.
            Run(game, new HurtTargetAction(rusty.iD.value, 9, HurtSource.Weapon));
            Assert.True(rusty.isDestroyed);
            var emeralds = At(game, 1, 2);
            Assert.Equal("emerald20", emeralds.card.data.BaseID);
            Interact(game, hero, emeralds);
            Assert.Equal(20, game.collectedGold.value);

            // The bloody chest breaks once two monsters die, without being hit itself.
            var bloody = Place(game, "bloodyChest", 3, 3);
            // One skelegnon at each end of row 4, each killed with 6 damage.
            foreach (var col in new[] { 0, 4 })
            {
                var monster = Place(game, "skelegnon", 4, col);
                Run(game, new HurtTargetAction(monster.iD.value, 6, HurtSource.Weapon));
                Assert.True(monster.isDestroyed);
            }
            Assert.True(bloody.isDestroyed);
            Assert.Equal("emerald20", At(game, 3, 3).card.data.BaseID);
        }

        [Fact]
        public void BrokenBarrelsHurtTheCardsTheirShapePicks()
        {
            var game = Room(out var hero);
            var barrels = new[] { ("iBarrel", 2, 2), ("oBarrel", 2, 2), ("xBarrel", 2, 2) };
            // For each barrel, the tiles its blast reaches and two it misses, matched by index.
            var hit = new[] { new[] { (0, 2), (4, 2) }, new[] { (1, 1), (3, 2) }, new[] { (0, 0), (4, 4) } };
            var missed = new[] { new[] { (2, 0), (1, 1) }, new[] { (0, 2), (2, 4) }, new[] { (1, 2), (0, 2) } };
            for (var i = 0; i < barrels.Length; i++)
            {
                var barrel = Place(game, barrels[i].Item1, 2, 2);
                // Four rusty chests per barrel, hit tiles first, so the expected health list reads
                // hit, hit, missed, missed.
                var targets = hit[i].Concat(missed[i]).Select(t => Place(game, "rustyChest", t.Item1, t.Item2)).ToList();
                Run(game, new HurtTargetAction(barrel.iD.value, 3, HurtSource.Weapon));
                Assert.True(barrel.isDestroyed);
                // The blast takes 4 from the 9 a chest starts with, leaving 5; missed chests keep
                // 9.
                Assert.Equal(new[] { 5, 5, 9, 9 }, targets.Select(t => t.health.value));
                // Clears the chests before the next barrel is placed, since tiles such as (0,2)
                // and (1,1) are reused.
                foreach (var t in targets) Run(game, new DestroyCardAction(t.iD.value, DestroyCardReason.Other, true, false));
            }
        }

        [Fact]
        public void ArcherShootsAlongAFreeLineAndFleesAttacksAndLackeySwapsPlacesAfterItsAttack()
        {
            var game = Room(out var hero);
            var archer = Place(game, "archer", 1, 4);
            var behavior = CardRepository.GenerateCardBehaviorFromData(archer.card.data);
            // The archer on (1,4) hits the hero, taking it from 10 to 8.
            Run(game, behavior.OnEnemyTurn(hero, archer, game).ToArray());
            Assert.Equal(8, hero.health.value);

            // With a barrel between them the shot is blocked and health stays 8.
            var barrel = Place(game, "barrel", 1, 3);
            Run(game, behavior.OnEnemyTurn(hero, archer, game).ToArray());
            Assert.Equal(8, hero.health.value);
            // A room is set before the attacked reaction runs; afterwards the archer has left the
            // board.
            game.SetRoom(0, 3, false);
            Run(game, ((IAttackableByHeroCardBehavior)behavior).OnAfterGettingAttackedByHero(hero, archer, game).ToArray());
            Assert.False(archer.hasBoardLocation);

            var lackey = Place(game, "lackey", 2, 1);
            // The lackey's attack costs 1 health, then it and the hero trade tiles: the hero goes
            // to (2,1) and the lackey to (1,1).
            Run(game, CardRepository.GenerateCardBehaviorFromData(lackey.card.data).OnEnemyTurn(hero, lackey, game).ToArray());
            Assert.Equal(7, hero.health.value);
            Assert.Equal(BoardLocation.Create(2, 1), hero.boardLocation.location);
            Assert.Equal(BoardLocation.Create(1, 1), lackey.boardLocation.location);
        }

        [Fact]
        public void DoorsOpenOnlyWhenTheirPriceIsThere()
        {
            var game = Room(out var hero);
            var locked = Place(game, "lockedDoor", 0, 1);
            // The locked door opens only once the floor is won.
            Assert.False(CanInteract(game, locked));
            game.isFloorWon = true;
            Interact(game, hero, locked);
            // Opening it sets the hero to leave the floor from the door's tile and marks the
            // winged key as spent.
            Assert.Equal(HeroRoomState.ExitFloor, hero.heroRoomState.state);
            Assert.Equal(BoardLocation.Create(0, 1), hero.boardLocation.location);
            Assert.True(game.SpentWingedKey);

            var paywall = Place(game, "paywall", 1, 1);
            // 29 gold is not enough, while 35 opens the paywall and leaves 5, so it costs 30.
            game.ReplaceCollectedGold(29);
            Assert.False(CanInteract(game, paywall));
            game.ReplaceCollectedGold(35);
            Interact(game, hero, paywall);
            Assert.True(paywall.isDestroyed);
            Assert.Equal(5, game.collectedGold.value);

            var either = Place(game, "eitherDoor", 0, 2);
            var other = Place(game, "eitherDoor", 3, 3);
            // Opening one eitherDoor destroys both, and a wall takes the other's place.
            Interact(game, hero, either);
            Assert.True(either.isDestroyed && other.isDestroyed);
            Assert.Equal("wall", At(game, 3, 3).card.data.BaseID);
        }

        /// <summary>
        /// The program from its start, with a paltry-tower run for the knight made as ChooseScene
        /// makes it on Embark, and the scene it changes to.
        /// </summary>
        static (GameHost, GameContext) Embark(int seed, Func<DungeonRunState, DungeonRunState> change = null)
        {
            var host = TrainingTests.Host();
            var meta = MetaSaveSystem.LoadOrDefault();
            var run = GameStateService.CreateDungeonRunDefault("knight", "paltryTower", 0, RunAccessibilityOptions.Default, meta.GetSelectedStartingDeck("knight"), seed);
            // The mezzanine number starts at minus the count of pre-mezzanine numbers for floor 0;
            // the change callback can override it, as later tests do with SetMezzanineNumber.
            run = run.SetMezzanineNumber(-DungeonRunBuilder.NumPreMezzanineNumberForFloor(run, 0, meta));
            GameStateService.SetDungeonRun(change == null ? run : change(run));
            SaveSystem.DeleteSave(GameType.DungeonRun);
            // Mezzanine 0 goes through the floor transition scene, while any other number opens
            // the root scene directly.
            host.Tree.ChangeScene(GameStateService._GetDungeonRunOrDefault().MezzanineNumber == 0 ? "res://scenes/floor_transition.tscn" : "res://scenes/root.tscn");
            // The test reads the shared game context that the scenes use.
            var game = Contexts.sharedInstance.game;
            Settle(host, game);
            return (host, game);
        }

        /// <summary>
        /// Runs frames until the room waits for the player.
        /// </summary>
        static void Settle(GameHost host, GameContext game)
        {
            // At most 400 steps of 10 ticks; the room counts as waiting once the ingame scene is
            // current, the room phase is Main and no actions are executing.
            for (var i = 0; i < 400; i++)
            {
                host.Run("tick 10");
                if (host.Tree.CurrentScene is IngameScene && game.hasRoomPhase && game.roomPhase.phase == RoomPhase.Main && !ActionService.AreActionsExecuting(game)) return;
            }
            Assert.Fail("the room never waits for the player");
        }

        static void Click(GameHost host, GameContext game, IGameOrSimEntity card)
        {
            // Any reply other than an empty string fails the test; the node is named from the card
            // data and its ID.
            Assert.Equal("", host.Run($"click Card_{card.card.data}_{card.iD.value}"));
            host.Run("tick 10");
        }

        /// <summary>
        /// The lowest-sorted interactable board card that matches, or null, so picks do not depend
        /// on entity order.
        /// </summary>
        static IGameOrSimEntity Interactable(GameContext game, Func<IGameOrSimEntity, bool> which) =>
            game.GetEntities().Where(e => e.hasCard && e.hasBoardLocation && !e.isDestroyed && e.hasCardInteractable && which(e))
                .OrderBy(e => e.boardLocation.location.GetSortIndex()).FirstOrDefault();

        [Fact]
        public void PaltryRunFromEmbarkThroughAFightToTheNextRoom()
        {
            var (host, game) = Embark(1);
            Assert.Equal(0, game.room.room);
            Assert.Contains(game.GetEntities(), e => e.hasCard && e.hasBoardLocation && e.card.data.BaseID == "hallway");
            Assert.Contains(game.GetEntities(), e => e.hasCard && e.hasBoardLocation && e.card.data.BaseID == "skelegnon");

            IGameOrSimEntity monster = null;
            // Walks by clicking non-enemy, non-hallway cards until an enemy becomes interactable,
            // for at most 12 turns.
            for (var turn = 0; turn < 12 && (monster = Interactable(game, e => e.isEnemy)) == null; turn++)
            {
                Click(host, game, Interactable(game, e => !e.isEnemy && e.GetCardType() != CardType.Hallway));
                Settle(host, game);
            }
            Assert.NotNull(monster);
            var health = monster.health.value;
            Click(host, game, monster);
            Settle(host, game);
            // The attack either removed the monster's health or lowered it.
            Assert.True(!monster.hasHealth || monster.health.value < health);

            IGameOrSimEntity hallway = null;
            // Keeps walking, never onto a hallway, until a hallway can be clicked, for at most 20
            // turns.
            for (var turn = 0; turn < 20 && (hallway = Interactable(game, e => e.card.data.BaseID == "hallway")) == null; turn++)
            {
                Click(host, game, Interactable(game, e => e.GetCardType() != CardType.Hallway));
                Settle(host, game);
            }
            Click(host, game, hallway);
            // Retries the room card click, ticking between attempts, until it succeeds or 100
            // attempts pass.
            for (var i = 0; i < 100 && host.Run("click RoomCard") != ""; i++) host.Run("tick 10");
            Settle(host, game);
            // Room 1 is the next room, with the hero inside and a hallway on the board again.
            Assert.Equal(1, game.room.room);
            Assert.Equal(HeroRoomState.InRoom, game.heroEntity.heroRoomState.state);
            Assert.Contains(game.GetEntities(), e => e.hasCard && e.hasBoardLocation && !e.isDestroyed && e.GetCardType() == CardType.Hallway);
            // A card node that was unlinked from its card, as a card leaving the board is, hears no more of it.
            Assert.All(game.GetEntities().Where(e => e.hasGameCardActiveListener).SelectMany(e => e.gameCardActiveListener.value),
                l => Assert.True(((Godot.Node)l).IsInsideTree()));
        }

        static string PathInScene(GameHost host, Godot.Node node)
        {
            var names = new global::System.Collections.Generic.List<string>();
            // Collects names from the node up through its parents, stopping below the current
            // scene, to form the scene-relative path that the click and press commands take here.
            for (var n = node; n != host.Tree.CurrentScene; n = n.GetParent()) names.Insert(0, n.Name);
            return string.Join("/", names);
        }

        [Fact]
        public void CardsmithUpgradesOnlyWhatTheGoldPays()
        {
            // Mezzanine 1 of floor 0 holds a cell key, cell doors and a cardsmith.
            var (host, game) = Embark(1, run => run.SetMezzanineNumber(1));
            Click(host, game, game.GetEntities().Single(e => e.hasCard && e.hasBoardLocation && e.card.data.BaseID == "cellKey"));
            Settle(host, game);
            var cardsmith = game.GetEntities().Single(e => e.hasCard && e.hasBoardLocation && e.card.data.BaseID == "cardsmith");
            // Picks the cell door that is a 4-neighbor of the cardsmith.
            var door = game.GetEntities().Single(e => e.hasCard && e.hasBoardLocation && e.card.data.BaseID == "cellDoor"
                && BoardUtils.Are4Neighbors(e.boardLocation.location, cardsmith.boardLocation.location));
            var doorAt = door.boardLocation.location;
            Click(host, game, door);
            Settle(host, game);
            Assert.Equal(0, game.collectedKeys.value);
            // The key was spent and the door left its tile.
            Assert.DoesNotContain(game._GetCardsWithBoardLocation(doorAt), c => c.card.data.BaseID == "cellDoor");

            Click(host, game, cardsmith);
            CardStuff.Nodes.UpgradeCardPopupNode popup = null;
            // Polls up to 100 times, 5 ticks apart, for the upgrade popup among the on-board
            // popups.
            for (var i = 0; i < 100 && popup == null; i++)
            {
                host.Run("tick 5");
                popup = host.Tree.CurrentScene.GetNode("OnBoardPopups").GetChildren().OfType<CardStuff.Nodes.UpgradeCardPopupNode>().SingleOrDefault();
            }
            var confirm = popup.GetNode<Godot.Button>("%ConfirmButton");
            Assert.True(popup.Visible);
            // Card nodes may be direct children of %Cards or one level below, so both levels are
            // searched.
            var cards = popup.GetNode("%Cards").GetChildren().Cast<Godot.Node>().SelectMany(c => new[] { c }.Concat(c.GetChildren().Cast<Godot.Node>())).OfType<CardNode>().ToList();
            var chosen = cards.Take(2).Select(c => c.Entity.card.data).ToArray();
            foreach (var c in cards.Take(2)) Assert.Equal("", host.Run("click " + PathInScene(host, c)));
            // With two cards picked the confirm button is disabled, and pressing it anyway
            // upgrades nothing and leaves the popup open.
            Assert.True(confirm.Disabled);
            host.Run("press " + PathInScene(host, confirm));
            host.Run("tick 30");
            Assert.True(popup.Visible);
            Assert.Equal(0, game.dungeonRunDeck.cards.Count(c => c.QualityModifier > 0));

            // Clicking the second card again leaves only the first picked, which enables confirm.
            host.Run("click " + PathInScene(host, cards[1]));
            Assert.False(confirm.Disabled);
            host.Run("press " + PathInScene(host, confirm));
            Settle(host, game);
            Assert.False(popup.IsInsideTree() && popup.Visible);
            // Only the first chosen card is upgraded, to quality 1, and the gold drops to 0.
            Assert.Equal(new[] { new CardDataID(chosen[0].BaseID, 1) }, game.dungeonRunDeck.cards.Where(c => c.QualityModifier > 0));
            Assert.Equal(0, game.collectedGold.value);
        }

        [Fact]
        public void ClickOnTheEmptyTileTheHeroLeftWalksItBack()
        {
            var (host, game) = Embark(1);
            var start = game.heroEntity.boardLocation.location;
            // Steps onto a non-enemy card next to the start, after which the start tile is empty.
            Click(host, game, Interactable(game, e => !e.isEnemy && e.GetCardType() != CardType.Hallway && BoardUtils.Are4Neighbors(e.boardLocation.location, start)));
            Settle(host, game);
            Assert.NotEqual(start, game.heroEntity.boardLocation.location);
            Assert.Empty(game._GetCardsWithBoardLocation(start));

            // Tile nodes are named by row and column; clicking the empty start tile walks the hero
            // back.
            Assert.Equal("", host.Run($"click Tile_{start.Row}_{start.Col}"));
            Settle(host, game);
            Assert.Equal(start, game.heroEntity.boardLocation.location);
        }

        [Fact]
        public void OnEveryMezzanineOfThePaltryTowerTheHeroStartsOnATileOfItsOwn()
        {
            // The prison, the two-sided room, the merchant, the apothecary.
            foreach (var (floor, mezzanine) in new[] { (0, 1), (1, 1), (3, 1), (4, 2) })
            {
                var (_, game) = Embark(1, run => run.GoToFloor(floor).SetMezzanineNumber(mezzanine));
                // The hero is the only card on its tile.
                Assert.Equal(new[] { game.heroEntity }, game._GetCardsWithBoardLocation(game.heroEntity.boardLocation.location));
            }
        }

        [Fact]
        public void AQuickWeaponsAttackLeavesTheMonstersNoTurnAndAPlainOneDoesNot()
        {
            var (host, game) = Embark(1);
            var hero = game.heroEntity;
            var health = hero.health.value;
            // Two lackeys beside the hero; the trader's nightmare blade on top of the knight's knife.
            var lackeys = BoardUtils.GetAll().Where(l => BoardUtils.Are4Neighbors(l, hero.boardLocation.location)).Take(2).Select(l =>
            {
                foreach (var card in game._GetCardsWithBoardLocation(l).ToList()) Run(game, new DestroyCardAction(card.iD.value));
                return Place(game, "lackey", l.Row, l.Col);
            }).ToList();
            // Moves a nightmare blade into the hero's gear, then recomputes reachability,
            // telegraphed moves and interactability with the pick system's actions so later clicks
            // see the new gear.
            Run(game, new MoveCardToHeroGearAction(CardUtils.CreateCardInDrawPile(game, new CardDataID("nightmareBlade")).iD.value));
            Run(game, Core.System.Input.UIPickActionSystem.RecalculateReachableViaActions(), Core.System.Input.UIPickActionSystem.CalculateTelegraphedMovesAction(),
                Core.System.Input.UIPickActionSystem.RecalculateInteractableActions());
            Settle(host, game);
            var spots = lackeys.Select(l => l.boardLocation.location).ToList();

            // The first attack hurts the lackey below 4, and neither lackey moves nor does the
            // hero lose health, so the monsters got no turn.
            Click(host, game, lackeys[0]);
            Settle(host, game);
            Assert.True(lackeys[0].health.value < 4);
            Assert.Equal(health, hero.health.value);
            Assert.Equal(spots, lackeys.Select(l => l.boardLocation.location));

            // After that attack the knife is the top weapon.
            Assert.Equal("knife", Core.Service.CombatService.GetTopHeroWeapon(game, true).card.data.BaseID);
            Click(host, game, lackeys[1]);
            Settle(host, game);
            // The knife's attack lets the lackeys act, and the hero loses health.
            Assert.True(hero.health.value < health);
        }

        [Fact]
        public void OrokFallsToTheHerosAttacksAndThePaltryTowerIsWon()
        {
            var (host, game) = Embark(9, run => run.GoToFloor(4));
            // Armed, attack what can be hurt; else take up gear, attack, or hit a prop.
            for (var turn = 0; turn < 30 && GameStateService.HasAliveBoss(game) != null; turn++)
            {
                var armed = game.heroEntity.attackValue.value > 0;
                // Picks in order: an enemy without boss immunity when armed, else a non-enemy card
                // that is neither a prop nor a backtrack, else any enemy, else a prop.
                Click(host, game, Interactable(game, e => armed && e.isEnemy && !e.hasBossImmunity)
                    ?? Interactable(game, e => !e.isEnemy && e.GetCardType() != CardType.Prop && e.GetCardType() != CardType.Backtrack)
                    ?? Interactable(game, e => e.isEnemy) ?? Interactable(game, e => e.GetCardType() == CardType.Prop));
                Settle(host, game);
            }
            Assert.DoesNotContain(game.GetEntities(), e => e.hasCard && e.card.data.BaseID == "orok");

            // With orok gone the locked door leads to the win scene within 1500 ticks, then to the
            // campfire, and the meta save records the knight's paltry-tower win.
            Click(host, game, Interactable(game, e => e.GetCardType() == CardType.LockedDoor));
            host.Run("tick 1500");
            Assert.IsType<CardStuff.Scene.WinTargetScene>(host.Tree.CurrentScene);
            Assert.Equal("", host.Run("click ClickToContinue"));
            host.Run("tick 100");
            Assert.IsType<CampfireScene>(host.Tree.CurrentScene);
            Assert.True(MetaSaveSystem.LoadOrDefault().IsBeat("knight", "paltryTower"));
            // The ending goes on to the unlocks the win brings; their screen's Continue clears them.
            host.Run("press Continue");
            host.Run("tick 100");
            Assert.Contains("Bestiary unlocked!", host.Run("show"));
            host.Run("press Continue");
        }
    }
}
