/*
 * Sets up a still scene for a capture with a rogue hero, a different layout, and a different
 * quest. Build places the hero, equipment, board cards and draw pile. Run resizes the window, sets
 * gold to 11 and keys to 1, then waits for one turn. It then edits the board state directly,
 * flipping two cards and overwriting two cards' health, before parking the cursor. The constructor
 * only stores the size used in Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using Core.Card;
using Godot;

namespace CardStuff.Utils
{
	public class Screenshot02 : VideoInstanceBuilder
	{
		private int screenWidth;
		private int screenHeight;

		public Screenshot02(int screenWidth, int screenHeight)
		{
			this.screenWidth = screenWidth;
			this.screenHeight = screenHeight;
		}

		public override void Build(VideoGameState vgs, GameContext context)
		{
			// Coordinates again run from 0 to 4. Each placement uses a distinct cell, and cell
			// (2,3) is left empty.
			CardUtils.CreateHero(context, 9, 15, "rogue", BoardLocation.Create(1, 1));
			AddCardEquipped(context, new CardDataID("whip"));
			AddCardEquipped(context, new CardDataID("leatherCap"));
			AddCardEquipped(context, new CardDataID("helmet"));
			AddCardFromHeroDeck(context, new CardDataID("shuriken"), BoardLocation.Create(0, 1));
			AddCardFromHeroDeck(context, new CardDataID("incinerate", 1), BoardLocation.Create(1, 0));
			AddCardFromHeroDeck(context, new CardDataID("poisonTheWell", 1), BoardLocation.Create(3, 2));
			AddCardFromHeroDeck(context, new CardDataID("poisonCloud"), BoardLocation.Create(3, 1));
			AddCardFromHeroDeck(context, new CardDataID("leatherCap"), BoardLocation.Create(4, 1));
			AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(0, 0));
			AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 0));
			AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 3));
			AddCardFromOutside(context, new CardDataID("lockedDoor"), BoardLocation.Create(0, 3));
			AddCardFromHeroDeck(context, new CardDataID("pocketlessCloak"), BoardLocation.Create(1, 3));
			AddCardFromDungeonDeck(context, new CardDataID("brute"), BoardLocation.Create(0, 2));
			AddCardFromDungeonDeck(context, new CardDataID("orc"), BoardLocation.Create(2, 0));
			AddCardFromDungeonDeck(context, new CardDataID("shaman"), BoardLocation.Create(2, 4));
			AddCardFromDungeonDeck(context, new CardDataID("orc"), BoardLocation.Create(3, 3));
			AddCardFromOutside(context, new CardDataID("emerald20"), BoardLocation.Create(3, 4));
			// The draw pile holds skeleton five times, so duplicate IDs are expected here.
			CardUtils.CreateCardInDrawPile(context, new CardDataID("medusasRing"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("everlastingPoison"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("sword"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("theBrother"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("theThief"));
		}


		/// <summary>
		/// theThief is reported as completed and also sits in the draw pile.
		/// </summary>
		internal override string[] CompletedQuests()
		{
			return new string[] { "theThief" };
		}

		internal override string[] FailedQuests()
		{
			return Array.Empty<string>();
		}

		internal override BoardLocationEntityComponent.Type BoardLocationType()
		{
			return BoardLocationEntityComponent.Type.Stone;
		}

        /// <summary>
        /// Lazy iterator: the window, gold and key changes run on the first request. The card edits
        /// run only after the consumer resumes past the turn wait.
        /// </summary>
        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
		{
			Godot.OS.WindowSize = new Godot.Vector2(screenWidth, screenHeight);
			context.ReplaceCollectedGold(11);
			context.ReplaceCollectedKeys(1);

			// After the first turn, the code flips the cards at (3,4) and (4,1) and calls
			// ReplaceHealth on the cards at (0,2) and (3,3). That call overwrites whatever health
			// they had after the turn. Each lookup throws if the cell is empty or the card lacks
			// the cast interface.
			yield return WaitUntilTurnDone(context);
			((ICardFlippedEntity)context._GetCardsWithBoardLocation(BoardLocation.Create(3, 4)).First()).isCardFlipped = true;
			((ICardFlippedEntity)context._GetCardsWithBoardLocation(BoardLocation.Create(4, 1)).First()).isCardFlipped = true;
			((IHealthEntity)context._GetCardsWithBoardLocation(BoardLocation.Create(0, 2)).First()).ReplaceHealth(12, 32);
			((IHealthEntity)context._GetCardsWithBoardLocation(BoardLocation.Create(3, 3)).First()).ReplaceHealth(12, 15);
			// Hovers the empty cell (2,3) without clicking, so the capture shows the cursor over a
			// free space rather than over a card.
			yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(2, 3));
		}
	}
}
