/*
 * Checks that the context's lookup indices follow entity components: adding, replacing and
 * destroying components updates the location, card-area and ID lookups at once. It also checks
 * that the sim context keeps lookups apart from the game context, and that the game context holds
 * at most one hero, one turn and one room.
 */
using System.Linq;
using Base.Board;
using Base.Card;
using Entitas;
using Xunit;

namespace CardStuff.Tests.Actions
{
    public class ContextTests
    {
        [Fact]
        public void EntityIndicesFollowComponentChanges()
        {
            var game = new Contexts().game;
            var a = BoardLocation.CreateUnsafe(1, 1);
            var b = BoardLocation.CreateUnsafe(2, 3);
            var card = game.CreateEntity();
            card.AddID(new EntityID(7));
            card.AddCard(new CardDataID("Rat"));
            card.AddCardArea(CardArea.Board);
            card.AddBoardLocation(a);
            var slot = game.CreateEntity();
            slot.AddBoardLocation(a);
            // The slot shares location a with the card but has no card component, so it appears in
            // the all-entities and board-location-entity lookups but not in the cards lookup.
            slot.AddBoardLocationEntity(BoardLocationEntityComponent.Type.Stone);

            Assert.Equal(new IGameOrSimEntity[] { card }, game._GetCardsWithBoardLocation(a));
            Assert.Same(slot, game._GetBoardLocationEntity(a));
            // Two, because both the card and the slot sit on a.
            Assert.Equal(2, game._GetEntitiesWithBoardLocation(a).Count);
            Assert.Equal(new IGameOrSimEntity[] { card }, game._GetCardsWithCardArea(CardArea.Board));
            Assert.Same(card, game._GetEntityWithID(new EntityID(7)));

            // Replacing a component moves the card to its new index bucket without a separate
            // remove and add.
            card.ReplaceBoardLocation(b);
            card.ReplaceCardArea(CardArea.Graveyard);
            Assert.Empty(game._GetCardsWithBoardLocation(a));
            Assert.Same(card, game._GetCardsWithBoardLocation(b).Single());
            Assert.Empty(game._GetCardsWithCardArea(CardArea.Board));

            // After Destroy the ID lookup returns null and the card leaves its area bucket.
            card.Destroy();
            Assert.Null(game.GetEntityWithID(new EntityID(7)));
            Assert.Empty(game._GetCardsWithCardArea(CardArea.Graveyard));
        }

        [Fact]
        public void SimContextHasItsOwnIndices()
        {
            var contexts = new Contexts();
            var sim = contexts.sim.CreateEntity();
            sim.AddID(new EntityID(7));
            sim.AddCardArea(CardArea.Board);
            Assert.Same(sim, contexts.sim.GetEntityWithID(new EntityID(7)));
            Assert.Same(sim, contexts.sim.GetEntitiesWithCardArea(CardArea.Board).Single());
            // An ID registered in sim is not found in game.
            Assert.Null(contexts.game.GetEntityWithID(new EntityID(7)));
        }

        [Fact]
        public void GameContextKeepsOneHeroTurnAndRoom()
        {
            var game = new Contexts().game;
            Assert.Null(game.HeroEntity);
            // Setting the flag twice still leaves a single hero entity.
            game.isHero = true;
            game.isHero = true;
            Assert.Same(game.HeroEntity, game.GetEntities(GameMatcher.Hero).Single());
            game.isHero = false;
            Assert.Null(game.HeroEntity);

            Assert.Equal(0, game.CurrentTurn);
            game.SetTurn(1);
            // Setting the turn while one exists throws; IncreaseTurn and ResetTurns change the
            // existing one instead.
            Assert.Throws<EntitasException>(() => game.SetTurn(2));
            game.IncreaseTurn();
            Assert.Equal(2, game.CurrentTurn);
            game.ResetTurns();
            Assert.Equal(0, game.CurrentTurn);

            // Room 0 of 3 is the first room; room 2 of 3 is the last regular one unless the third
            // argument is true.
            game.ReplaceRoom(0, 3, false);
            Assert.True(game.IsFirstRoom);
            Assert.False(game.IsLastRegularRoomOfFloor);
            game.ReplaceRoom(2, 3, false);
            // Replacing the room keeps one room entity.
            Assert.Single(game.GetEntities(GameMatcher.Room));
            Assert.False(game.IsFirstRoom);
            Assert.True(game.IsLastRegularRoomOfFloor);
            game.ReplaceRoom(2, 3, true);
            Assert.False(game.IsLastRegularRoomOfFloor);
        }
    }
}
