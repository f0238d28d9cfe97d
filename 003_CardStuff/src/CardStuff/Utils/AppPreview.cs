/*
 * Scripts a fixed board and plays it back through the video builder base class. The constructor
 * stores a window size and sets the global Invariants.ForceMobile flag. Build places a knight hero
 * and the surrounding cards in the game context. Run, a lazy iterator, then applies the window
 * size and the gold and key counts, flips two cards, and yields mouse and wait actions that click
 * seven board cells in turn. Build must populate the context before Run, because Run looks up
 * cards by the locations Build used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using Core.Card;
using Godot;

namespace CardStuff.Utils
{
	public class AppPreview : VideoInstanceBuilder
	{
		/// <summary>
		/// Stored here but applied only in Run, so the window is resized when playback starts, not
		/// when the builder is constructed.
		/// </summary>
		private int screenWidth;
		private int screenHeight;

		public AppPreview(int screenWidth, int screenHeight)
		{
			this.screenWidth = screenWidth;
			this.screenHeight = screenHeight;

			// Set on construction, so the flag is already on before Build or Run. It is a static,
			// so it stays set for any other code that reads it afterwards, and nothing here clears
			// it.
			Invariants.ForceMobile = true;
		}


		/// <summary>
		/// Board coordinates used here run from 0 to 4 on each axis. The hero sits at (2,2) with
		/// three equipped items, and every other placed card has its own cell. No two placements
		/// share a location.
		/// </summary>
		public override void Build(VideoGameState vgs, GameContext context)
		{
			CardUtils.CreateHero(context, 12, 18, "knight", BoardLocation.Create(2, 2));
			AddCardEquipped(context, new CardDataID("knife"));
			AddCardEquipped(context, new CardDataID("sword"));
			AddCardEquipped(context, new CardDataID("bodyArmor"));
			AddCardFromHeroDeck(context, new CardDataID("boots"), BoardLocation.Create(2, 0));
			AddCardFromHeroDeck(context, new CardDataID("hammer"), BoardLocation.Create(4, 3));
			AddCardFromHeroDeck(context, new CardDataID("brokenShield"), BoardLocation.Create(1, 4));
			AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(0, 1));
			AddCardFromDungeonDeck(context, new CardDataID("skeleton"), BoardLocation.Create(3, 0));
			AddCardFromDungeonDeck(context, new CardDataID("orc"), BoardLocation.Create(2, 4));
			AddCardFromDungeonDeck(context, new CardDataID("archer"), BoardLocation.Create(1, 3));
			AddCardFromDungeonDeck(context, new CardDataID("stronghold"), BoardLocation.Create(3, 1));
			AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(3, 4));
			AddCardFromOutside(context, new CardDataID("wall"), BoardLocation.Create(4, 2));
			AddCardFromOutside(context, new CardDataID("pillar"), BoardLocation.Create(1, 1));
			AddCardFromOutside(context, new CardDataID("cellKey"), BoardLocation.Create(0, 2));
			AddCardFromOutside(context, new CardDataID("lockedDoor"), BoardLocation.Create(0, 4));
			// Draw-pile cards get no board location. Skeleton and sword are each added more than
			// once, so duplicate IDs are expected here.
			CardUtils.CreateCardInDrawPile(context, new CardDataID("sinnersMight"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("arthursPendant"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("sword"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("sword"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("theRope"));
			CardUtils.CreateCardInDrawPile(context, new CardDataID("thePilgrim"));
		}

		/// <summary>
		/// Reports theRope as completed, the same ID that Build puts into the draw pile.
		/// </summary>
		internal override string[] CompletedQuests()
		{
			return new string[] { "theRope" };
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
		/// Because this is an iterator, each statement between yields runs only when the consumer
		/// asks for the next action. The window size, gold and key changes therefore happen on the
		/// first request, not when Run is called.
		/// </summary>
		public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
		{
			Godot.OS.WindowSize = new Godot.Vector2(screenWidth, screenHeight);
			context.ReplaceCollectedGold(42);
			context.ReplaceCollectedKeys(3);

			// Waits for the opening turn first. The two flips that follow run only after the
			// consumer resumes past this action. First() throws if no card is left at (3,0) or
			// (1,4), and the cast throws if the card there lacks ICardFlippedEntity.
			yield return WaitUntilTurnDone(context);

			((ICardFlippedEntity)context._GetCardsWithBoardLocation(BoardLocation.Create(3, 0)).First()).isCardFlipped = true;
			((ICardFlippedEntity)context._GetCardsWithBoardLocation(BoardLocation.Create(1, 4)).First()).isCardFlipped = true;

			yield return new DelayAction(100);

			// Each step warps the cursor over a cell, pauses for 1, clicks, and waits for the turn
			// to finish before a 30 pause. The clicks hit (1,3), (4,3), (1,3), (0,2), (1,4),
			// (2,0), then (0,2) again, which at start hold archer, hammer, archer, cellKey,
			// brokenShield, boots and cellKey.
			yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(1, 3));
			yield return new DelayAction(1);
			yield return new ClickMouseAction(viewport);
			yield return WaitUntilTurnDone(context);

			yield return new DelayAction(30);
			yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(4, 3));
			yield return new DelayAction(1);
			yield return new ClickMouseAction(viewport);
			yield return WaitUntilTurnDone(context);

			yield return new DelayAction(30);
			yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(1, 3));
			yield return new DelayAction(1);
			yield return new ClickMouseAction(viewport);
			yield return WaitUntilTurnDone(context);

			yield return new DelayAction(30);
			yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(0, 2));
			yield return new DelayAction(1);
			yield return new ClickMouseAction(viewport);
			yield return WaitUntilTurnDone(context);

			yield return new DelayAction(30);
			yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(1, 4));
			yield return new DelayAction(1);
			yield return new ClickMouseAction(viewport);
			yield return WaitUntilTurnDone(context);

			yield return new DelayAction(30);
			yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(2, 0));
			yield return new DelayAction(1);
			yield return new ClickMouseAction(viewport);
			yield return WaitUntilTurnDone(context);

			yield return new DelayAction(30);
			yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(0, 2));
			yield return new DelayAction(1);
			yield return new ClickMouseAction(viewport);
			yield return WaitUntilTurnDone(context);

			// Trailing pause after the last turn, so the final board state stays up for a moment
			// before the sequence ends.
			yield return new DelayAction(30);
		}
	}
}
