using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Service;
using CardStuff.Tests.Game;
using Core.Action;
using Core.Card;
using Xunit;

namespace CardStuff.Tests.Cards
{
    [Collection("ContextIDCreator")]
    public class DungeonRunTests
    {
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

        static IGameOrSimEntity Place(GameContext game, string id, int row, int col)
        {
            var card = CardUtils.CreateCardOnBoard(game, new CardDataID(id), BoardLocation.Create(row, col));
            card.isCardFlipped = true;
            return card;
        }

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
            return CardRepository.GenerateCardBehaviorFromData(card.card.data).AllowsInteractionVia(card, null, null, game) != null;
        }

        [Fact]
        public void KeyIsKeptWithoutADoorAndOpensACellDoorLater()
        {
            var game = Room(out var hero);
            var key = Place(game, "cellKey", 1, 2);
            var cell = Place(game, "cellDoor", 2, 1);
            var barred = Place(game, "barredDoor", 0, 1);
            Assert.False(CanInteract(game, cell));

            Interact(game, hero, key);
            Assert.Equal(1, game.collectedKeys.value);
            Assert.True(key.isDestroyed);
            Assert.True(CanInteract(game, cell));
            Assert.False(CanInteract(game, barred));

            Interact(game, hero, cell);
            Assert.Equal(0, game.collectedKeys.value);
            Assert.True(cell.isDestroyed);
        }
    
        static IGameOrSimEntity At(GameContext game, int row, int col) =>
            game._GetCardsWithBoardLocation(BoardLocation.Create(row, col)).Single(c => !c.isDestroyed);

        [Fact]
        public void ChestsTurnIntoEmeraldsWhenBrokenOrAfterTwoKills()
        {
            var game = Room(out var hero);
            var rusty = Place(game, "rustyChest", 1, 2);
            Run(game, new HurtTargetAction(rusty.iD.value, 9, HurtSource.Weapon));
            Assert.True(rusty.isDestroyed);
            var emeralds = At(game, 1, 2);
            Assert.Equal("emerald20", emeralds.card.data.BaseID);
            Interact(game, hero, emeralds);
            Assert.Equal(20, game.collectedGold.value);

            var bloody = Place(game, "bloodyChest", 3, 3);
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
            var hit = new[] { new[] { (0, 2), (4, 2) }, new[] { (1, 1), (3, 2) }, new[] { (0, 0), (4, 4) } };
            var missed = new[] { new[] { (2, 0), (1, 1) }, new[] { (0, 2), (2, 4) }, new[] { (1, 2), (0, 2) } };
            for (var i = 0; i < barrels.Length; i++)
            {
                var barrel = Place(game, barrels[i].Item1, 2, 2);
                var targets = hit[i].Concat(missed[i]).Select(t => Place(game, "rustyChest", t.Item1, t.Item2)).ToList();
                Run(game, new HurtTargetAction(barrel.iD.value, 3, HurtSource.Weapon));
                Assert.True(barrel.isDestroyed);
                Assert.Equal(new[] { 5, 5, 9, 9 }, targets.Select(t => t.health.value));
                foreach (var t in targets) Run(game, new DestroyCardAction(t.iD.value, DestroyCardReason.Other, true, false));
            }
        }

        [Fact]
        public void ArcherShootsAlongAFreeLineAndFleesAttacksAndLackeySwapsPlacesAfterItsAttack()
        {
            var game = Room(out var hero);
            var archer = Place(game, "archer", 1, 4);
            var behavior = CardRepository.GenerateCardBehaviorFromData(archer.card.data);
            Run(game, behavior.OnEnemyTurn(hero, archer, game).ToArray());
            Assert.Equal(8, hero.health.value);

            var barrel = Place(game, "barrel", 1, 3);
            Run(game, behavior.OnEnemyTurn(hero, archer, game).ToArray());
            Assert.Equal(8, hero.health.value);
            game.SetRoom(0, 3, false);
            Run(game, ((IAttackableByHeroCardBehavior)behavior).OnAfterGettingAttackedByHero(hero, archer, game).ToArray());
            Assert.False(archer.hasBoardLocation);

            var lackey = Place(game, "lackey", 2, 1);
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
            Assert.False(CanInteract(game, locked));
            game.isFloorWon = true;
            Interact(game, hero, locked);
            Assert.Equal(HeroRoomState.ExitFloor, hero.heroRoomState.state);
            Assert.Equal(BoardLocation.Create(0, 1), hero.boardLocation.location);
            Assert.True(game.SpentWingedKey);

            var paywall = Place(game, "paywall", 1, 1);
            game.ReplaceCollectedGold(29);
            Assert.False(CanInteract(game, paywall));
            game.ReplaceCollectedGold(35);
            Interact(game, hero, paywall);
            Assert.True(paywall.isDestroyed);
            Assert.Equal(5, game.collectedGold.value);

            var either = Place(game, "eitherDoor", 0, 2);
            var other = Place(game, "eitherDoor", 3, 3);
            Interact(game, hero, either);
            Assert.True(either.isDestroyed && other.isDestroyed);
            Assert.Equal("wall", At(game, 3, 3).card.data.BaseID);
        }
    }
}
