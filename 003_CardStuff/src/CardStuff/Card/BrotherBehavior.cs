/*
 * Defines a board card that, when interacted with, swaps cells with the hero. At the end of a turn
 * it replaces itself with a face-up "kidnapper" card if a flipped monster sits in any of its four
 * orthogonal neighbor cells. When created in a GameContext that has a run deck, it also adds
 * "brother" to that deck and puts a copy into the hero's draw pile.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Card;
using System.Linq;

namespace CardStuff.Card {
  public class BrotherBehavior : BasicInCombatNPCCardBehavior {
    public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) {
      // The text is fixed and ignores quality and isEthereal.
      return $"Monster is 4-Neighbor: replace with [b]Kidnapper[/b], [b]Interact[/b]: [b]swap place[/b]";
    }

    public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) {
      // Kidnapper is the only related card, matching the card this one turns into at turn end.
      yield return new CardDataID("kidnapper");
    }

    protected override IEnumerable<IActionData> OnInteract(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) {
      // Each move's target location is read when the action is constructed, before either move
      // runs, so the two cards trade their original cells.
      yield return new ParallelAction(
        new MoveCardOnBoardAction(card.iD.value, hero.boardLocation.location, MoveReason.Swap),
        new MoveCardOnBoardAction(hero.iD.value, card.boardLocation.location, MoveReason.Swap)
      );
    }

    public override IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) {
      // The hasBoardLocation guard comes first because the rest dereferences boardLocation. Only
      // flipped Monster cards count; face-down monsters next to it do not trigger the swap.
      if (card.hasBoardLocation
        && card.boardLocation.location.Get4Neighbors().Any(n => context._GetCardsWithBoardLocation(n).Any(c => c.GetCardType() == CardType.Monster && c.isCardFlipped)))
      {
        // The kidnapper is created at this card's location before the card is destroyed.
        yield return new CreateCardAtBoardLocationAction(
          new CardDataID("kidnapper"),
          card.boardLocation.location,
          flipUp: true
        );
        yield return new DestroyCardAction(card.iD.value,
          reason: DestroyCardReason.Other
        );
      }
    }

    public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context) {
      // Simulation contexts and games without a run deck skip this entirely.
      if (context is GameContext gameContext && gameContext.hasDungeonRunDeck) {
        CardDataID brotherCard = new CardDataID("brother");
        // Once "brother" is in the run deck, later creations add nothing, so neither the deck nor
        // the draw pile gains duplicates.
        if (!gameContext.dungeonRunDeck.cards.Contains(brotherCard)) {
          gameContext.ReplaceDungeonRunDeck(gameContext.dungeonRunDeck.cards.Append(brotherCard).ToArray());
          CardUtils.CreateCard(context, brotherCard).ReplaceCardArea(CardArea.HeroDrawPile);
        }
      }
    }
  }
}
