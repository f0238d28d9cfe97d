/*
 * Builds a still scene for a capture. It uses the knight layout, which matches the AppPreview
 * scene except for one draw-pile card that depends on the window shape. Build fills the context
 * first. Run then sets the window size and counters, waits one turn, flips two cards, and parks
 * the cursor over a card without clicking. Unlike AppPreview, the constructor only stores the size
 * and leaves global flags alone.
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
	public class Screenshot01 : VideoInstanceBuilder
	{
		private int screenWidth;
		private int screenHeight;

		public Screenshot01(int screenWidth, int screenHeight)
		{
			this.screenWidth = screenWidth;
			this.screenHeight = screenHeight;
		}

		/// <summary>
		/// Every board placement is identical to AppPreview. The draw pile can differ, and that
		/// difference is decided by the stored screen size, so the constructor arguments affect the
		/// content as well as the window.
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
			// Landscape only: for example, 1920x1080 adds subtleBodyCharm at the head of the
			// draw-pile calls, while 1080x1920 or a square size skips it.
			if (screenHeight < screenWidth)
            {
				CardUtils.CreateCardInDrawPile(context, new CardDataID("subtleBodyCharm"));
			}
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
		/// Marks theRope as completed, an ID that is also placed in the draw pile.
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
        /// The iterator yields only two actions, a turn wait and a cursor warp. Every step between
        /// them runs lazily when the consumer moves past the wait.
        /// </summary>
        public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
		{
			Godot.OS.WindowSize = new Godot.Vector2(screenWidth, screenHeight);
			context.ReplaceCollectedGold(42);
			context.ReplaceCollectedKeys(3);

			// After the first turn, the cards at (3,0) and (1,4) are flipped directly. First()
			// throws if either cell is empty by then.
			yield return WaitUntilTurnDone(context);
			((ICardFlippedEntity)context._GetCardsWithBoardLocation(BoardLocation.Create(3, 0)).First()).isCardFlipped = true;
			((ICardFlippedEntity)context._GetCardsWithBoardLocation(BoardLocation.Create(1, 4)).First()).isCardFlipped = true;
			// Leaves the cursor hovering over the pillar placed at (1,1), with no click, so the
			// final frame shows the hover state.
			yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(1, 1));
		}
	}
}
