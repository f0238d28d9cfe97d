/*
 * Drives starting decks and single card behaviors on a small hand-built board, then reads back
 * health, timers, locations, card areas and flags. Board and Place build a face-up hero and
 * face-up cards with no global buffs. Turn, or a local helper, takes the card's behavior from its
 * data and runs one hook's actions through World.Run.
 */
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Tests.Game;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Xunit;

namespace CardStuff.Tests.Cards
{
    [Collection("ContextIDCreator")]
    public class StartPathTests
    {
        /// <summary>
        /// The empty global buff list keeps every damage number below at its base value. The hero
        /// starts face up with heroHealth, which is 20 unless given.
        /// </summary>
        static (GameContext game, IGameOrSimEntity hero) Board(int heroHealth = 20)
        {
            var game = World.NewGame();
            game.SetGlobalBuffs(new IBuff[0]);
            var hero = World.Hero(game, heroHealth);
            hero.isCardFlipped = true;
            return (game, hero);
        }

        /// <summary>
        /// Creates the card from its data ID, moves it to the given square and flips it face up, so
        /// hooks that need a flipped card fire.
        /// </summary>
        static IGameOrSimEntity Place(GameContext game, string id, int row, int col)
        {
            var card = game.CreateCard(new CardDataID(id));
            card.MoveCardToBoard(game, BoardLocation.Create(row, col));
            card.isCardFlipped = true;
            return card;
        }

        /// <summary>
        /// Wraps the card's enemy-turn actions in one SequenceAction so they run in order within a
        /// single World.Run.
        /// </summary>
        static void Turn(GameContext game, IGameOrSimEntity hero, IGameOrSimEntity card) =>
            World.Run(game, new SequenceAction(card.card.data.GenerateCardBehaviorFromData().OnEnemyTurn(hero, card, game)));

        /// <summary>
        /// As ChooseScene builds it and the run's first floor creates it: the hero on the board and
        /// every card of each deck on the hero's draw pile.
        /// </summary>
        [Fact]
        public void EachHerosStartingDecksAreCreatedOnTheHeroDrawPile()
        {
            // Three classes with four deck IDs each give twelve combinations. Each is checked in a
            // fresh game, so draw pile counts never carry over.
            var decks = new[]
            {
                ("knight", new[] { "default", "shieldMaiden", "minimalist", "gourmand" }),
                ("rogue", new[] { "default", "courtJester", "thief", "joker" }),
                ("mage", new[] { "default", "volatileSorcerer", "aristocrat", "theorist" }),
            };
            foreach (var (heroClass, deckIDs) in decks)
            foreach (var deckID in deckIDs)
            {
                var game = World.NewGame();
                var hero = CardUtils.CreateHero(game, 20, 20, heroClass, BoardLocation.Create(2, 2));
                var deck = StartingDeckBuilder.Build(heroClass, deckID, 9).InNaturalOrder().ToArray();
                // Each ID becomes its own draw pile card, duplicates included, so the pile count
                // must equal the deck length.
                foreach (var id in deck)
                    CardUtils.CreateCardInDrawPile(game, id, true);

                Assert.Same(hero, game.heroEntity);
                Assert.Equal(HeroRoomState.InRoom, hero.heroRoomState.state);
                Assert.Contains(new CardDataID("futility"), deck);
                Assert.Equal(deck.Length, game._GetCardsWithCardArea(CardArea.HeroDrawPile).Count);
            }
        }

        [Fact]
        public void TimerCountsDownThenFiresAndStartsAgain()
        {
            var (game, hero) = Board();
            var guardian = Place(game, "guardian", 3, 3);

            // The first turn only moves the timer to 1. The second turn fires it, giving +1 attack
            // and +1 defense, and restarts it at 2.
            Turn(game, hero, guardian);
            Assert.Equal(1, guardian.channelling.value);
            Assert.False(guardian.hasAttackValueModifier);

            Turn(game, hero, guardian);
            Assert.Equal(1, guardian.attackValueModifier.modifier);
            Assert.Equal(1, guardian.defenseValueModifier.modifier);
            Assert.Equal(2, guardian.channelling.value);
        }

        [Fact]
        public void BanditTeleportsBesideTheHeroOnlyFromItsRowOrColumn()
        {
            var (game, hero) = Board();
            var inRow = Place(game, "bandit", 1, 4);
            var elsewhere = Place(game, "bandit", 3, 4);

            // Only the bandit sharing a line with the hero moves, landing at (1,2). The one at
            // (3,4) stays where it is.
            Turn(game, hero, inRow);
            Turn(game, hero, elsewhere);

            Assert.Equal(BoardLocation.Create(1, 2), inRow.boardLocation.location);
            Assert.Equal(BoardLocation.Create(3, 4), elsewhere.boardLocation.location);
        }

        [Fact]
        public void RangerShootsOnlyAlongAFreeLine()
        {
            var (game, hero) = Board();
            var ranger = Place(game, "ranger", 1, 4);

            // With a clear line the shot costs 3 health (20 to 17). A skeleton at (1,2) blocks the
            // second shot.
            Turn(game, hero, ranger);
            Assert.Equal(17, hero.health.value);

            Place(game, "skeleton", 1, 2);
            Turn(game, hero, ranger);
            Assert.Equal(17, hero.health.value);
        }

        [Fact]
        public void ClaustrophobiaHurtsOnlyAnEnclosedHero()
        {
            var (game, hero) = Board();
            // The corner (0,0) has just two orthogonal neighbours. The skeletons at (0,1) and
            // (1,0) close both, and only then does turn end cost 3 health.
            hero.ReplaceBoardLocation(BoardLocation.Create(0, 0));
            var claustrophobia = Place(game, "claustrophobia", 4, 4);
            var behavior = claustrophobia.card.data.GenerateCardBehaviorFromData();
            void EndTurn() => World.Run(game, new SequenceAction(behavior.OnTurnEndWhileOnBoardAndFlippedOrTrinket(hero, claustrophobia, game)));

            EndTurn();
            Assert.Equal(20, hero.health.value);

            Place(game, "skeleton", 0, 1);
            Place(game, "skeleton", 1, 0);
            EndTurn();
            Assert.Equal(17, hero.health.value);
        }

        [Fact]
        public void LockedWingDoorOpensOnlyOnceTheFloorIsWon()
        {
            var (game, hero) = Board();
            hero.AddHeroRoomState(HeroRoomState.InRoom);
            var door = Place(game, "lockedWingDoor", 0, 2);
            var behavior = door.card.data.GenerateCardBehaviorFromData();

            // Before the floor is won, the door keeps the hero in the room and the key unspent.
            // After isFloorWon the hero exits the floor and the key is spent.
            World.Run(game, behavior.OnInteraction(hero, door, game).ToArray());
            Assert.Equal(HeroRoomState.InRoom, hero.heroRoomState.state);
            Assert.False(game.SpentWingedKey);

            game.isFloorWon = true;
            World.Run(game, new SequenceAction(behavior.OnInteraction(hero, door, game)));
            Assert.Equal(HeroRoomState.ExitFloor, hero.heroRoomState.state);
            Assert.True(game.SpentWingedKey);
        }

        [Fact]
        public void EagerBlasphemyMakesTheHeroLoseMoreUntilItIsPickedUp()
        {
            var (game, hero) = Board();
            var blasphemy = Place(game, "blasphemy", 3, 3);
            // It is placed face down so the test can show that room start flips it.
            blasphemy.isCardFlipped = false;
            var behavior = blasphemy.card.data.GenerateCardBehaviorFromData();

            World.Run(game, new SequenceAction(behavior.OnStartRoomOnBoardOrTrinket(hero, blasphemy, game)));
            // While it lies on the board, a 2-point hit costs 3 (20 to 17). Once interaction sends
            // it to the draw pile, the same hit costs exactly 2 (17 to 15).
            World.Run(game, new HurtTargetAction(hero.iD.value, 2, HurtSource.Enemy));
            Assert.True(blasphemy.isCardFlipped);
            Assert.Equal(17, hero.health.value);

            World.Run(game, new SequenceAction(behavior.OnInteraction(hero, blasphemy, game)));
            World.Run(game, new HurtTargetAction(hero.iD.value, 2, HurtSource.Enemy));
            Assert.Equal(CardArea.HeroDrawPile, blasphemy.cardArea.Area);
            Assert.Equal(15, hero.health.value);
        }
    }
}
