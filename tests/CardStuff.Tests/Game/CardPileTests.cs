/*
 * Checks how cards move between draw piles, gear piles and the board. The constructor registers a
 * private PileMonster with 3 health, 1 attack and 0 defense under the id pileMonster, and Dispose
 * unregisters it. xUnit builds a new instance for each test, so every test gets the registration
 * and its own game from World.NewGame.
 */
using System;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using Core.Action;
using Core.Card;
using Xunit;

namespace CardStuff.Tests.Game
{
    [Collection("ContextIDCreator")]
    public class CardPileTests : IDisposable
    {
        class PileMonster : BasicMonsterCardBehavior
        {
            protected override int BaseBaseHealth => 3;
            protected override int BaseBaseAttack => 1;
            protected override int BaseBaseDefense => 0;
        }

        readonly GameContext game = World.NewGame();

        public CardPileTests()
        {
            CardRepository.RegisterCard(new CardDefinition(new CardDataID("pileMonster"), "Pile Monster", new PileMonster()), true);
            game.SetGlobalBuffs(new IBuff[0]);
        }

        public void Dispose() => CardRepository.UnregisterCard("pileMonster");

        [Fact]
        public void MonstersGoToTheEnemyPileAndGearToTheHeroPile()
        {
            var monster = CardUtils.CreateCardInDrawPile(game, new CardDataID("pileMonster"));
            var weapon = CardUtils.CreateCardInDrawPile(game, new CardDataID("knife"));
            var armor = CardUtils.CreateCardInDrawPile(game, new CardDataID("bodyArmor"));

            Assert.Equal(CardArea.EnemyDrawPile, monster.cardArea.Area);
            Assert.Equal(CardArea.HeroDrawPile, weapon.cardArea.Area);
            Assert.Equal(CardArea.HeroDrawPile, armor.cardArea.Area);
            // The knife, created first, sits at index 1 and the armor at 0, so a newer hero
            // draw-pile card takes index 0; the monster went to the enemy pile and does not shift
            // them.
            Assert.Equal(new[] { 1, 0 }, new[] { weapon.cardInPileIndex.index, armor.cardInPileIndex.index });
            Assert.True(weapon.IsHeroGear() && armor.IsHeroGear());
            Assert.False(monster.IsHeroGear());
        }

        [Fact]
        public void EquippingPutsWeaponsAndArmorInTheirGearPiles()
        {
            var weapon = CardUtils.CreateCardInDrawPile(game, new CardDataID("knife"));
            var armor = CardUtils.CreateCardInDrawPile(game, new CardDataID("bodyArmor"));
            var other = CardUtils.CreateCardInDrawPile(game, new CardDataID("knife"));

            World.Run(game, new MoveCardToHeroGearAction(weapon.iD.value), new MoveCardToHeroGearAction(armor.iD.value));

            Assert.Equal(CardArea.HeroGearWeapon, weapon.cardArea.Area);
            Assert.Equal(CardArea.HeroGearArmor, armor.cardArea.Area);
            // The knife left in the draw pile is at index 0 after the other two have moved to
            // gear.
            Assert.Equal(0, other.cardInPileIndex.index);
            // A monster has no gear area, and asking for one throws.
            Assert.Throws<Exception>(() => CardUtils.GetCorrectHeroGearArea(CardUtils.CreateCard(game, new CardDataID("pileMonster"))));
        }

        [Fact]
        public void EndOfRoundSendsBoardCardsBackToTheirPiles()
        {
            var monster = CardUtils.CreateCardOnBoard(game, new CardDataID("pileMonster"), BoardLocation.Create(0, 0));
            var weapon = CardUtils.CreateCardOnBoard(game, new CardDataID("knife"), BoardLocation.Create(0, 1));

            // EndOfRound sends each card back to the pile matching its kind, and neither keeps a
            // board location.
            World.Run(game, new TryToRemoveFromBoardAction(monster.iD.value, RemoveFromBoardReason.EndOfRound),
                new TryToRemoveFromBoardAction(weapon.iD.value, RemoveFromBoardReason.EndOfRound));

            Assert.Equal(CardArea.EnemyDrawPile, monster.cardArea.Area);
            Assert.Equal(CardArea.HeroDrawPile, weapon.cardArea.Area);
            Assert.False(monster.hasBoardLocation || weapon.hasBoardLocation);
        }

        [Fact]
        public void DrawingTakesTheTopCardOfTheNamedPile()
        {
            var monster = CardUtils.CreateCardInDrawPile(game, new CardDataID("pileMonster"));
            var weapon = CardUtils.CreateCardInDrawPile(game, new CardDataID("knife"));

            // The first draw names the enemy pile; the second names no pile and draws the knife
            // from the hero pile.
            World.Run(game, new DrawCardAction(BoardLocation.Create(0, 0), CardArea.EnemyDrawPile),
                new DrawCardAction(BoardLocation.Create(0, 1)));

            Assert.Equal(CardArea.Board, monster.cardArea.Area);
            Assert.Equal(BoardLocation.Create(0, 0), monster.boardLocation.location);
            Assert.Equal(BoardLocation.Create(0, 1), weapon.boardLocation.location);
            // The constructor itself throws for the graveyard, before anything runs.
            Assert.Throws<Exception>(() => new DrawCardAction(BoardLocation.Create(0, 2), CardArea.Graveyard));
        }
    }
}
