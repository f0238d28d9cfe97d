/*
 * Sets up a fixed dungeon scene and captures it at many window sizes. Build places a hero,
 * equipped gear, hero deck, dungeon deck and outside cards at board coordinates, then fills the
 * draw pile. Run is an iterator of actions: it sets gold and keys, waits for the turn to finish,
 * flips two board cards and puts the mouse over one card. Then, for each named size, it resizes
 * the window, waits and saves a screenshot, and finally quits the engine.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using Core.Card;
using Godot;
using Array = Godot.Collections.Array;
using Object = Godot.Object;
using OS = Godot.OS;

namespace CardStuff.Utils
{
    public class RenderTest : VideoInstanceBuilder
    {
        public override void Build(VideoGameState vgs, GameContext context)
        {
            // The hero stands at (2, 2). Run's lookups at (3, 0), (1, 4) and (1, 1) rely on the
            // skeleton, broken shield and pillar placed below.
            CardUtils.CreateHero(context, 12, 18, "knight",
                BoardLocation.Create(2, 2));
            AddCardEquipped(context, new CardDataID("knife"));
            AddCardEquipped(context, new CardDataID("sword"));
            AddCardEquipped(context, new CardDataID("bodyArmor"));
            AddCardFromHeroDeck(context, new CardDataID("boots"),
                BoardLocation.Create(2, 0));
            AddCardFromHeroDeck(context, new CardDataID("hammer"),
                BoardLocation.Create(4, 3));
            AddCardFromHeroDeck(context, new CardDataID("brokenShield"),
                BoardLocation.Create(1, 4));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"),
                BoardLocation.Create(0, 1));
            AddCardFromDungeonDeck(context, new CardDataID("skeleton"),
                BoardLocation.Create(3, 0));
            AddCardFromDungeonDeck(context, new CardDataID("orc"),
                BoardLocation.Create(2, 4));
            AddCardFromDungeonDeck(context, new CardDataID("archer"),
                BoardLocation.Create(1, 3));
            AddCardFromDungeonDeck(context, new CardDataID("stronghold"),
                BoardLocation.Create(3, 1));
            AddCardFromOutside(context, new CardDataID("wall"),
                BoardLocation.Create(3, 4));
            AddCardFromOutside(context, new CardDataID("wall"),
                BoardLocation.Create(4, 2));
            AddCardFromOutside(context, new CardDataID("pillar"),
                BoardLocation.Create(1, 1));
            AddCardFromOutside(context, new CardDataID("cellKey"),
                BoardLocation.Create(0, 2));
            AddCardFromOutside(context, new CardDataID("lockedDoor"),
                BoardLocation.Create(0, 4));
            // The draw pile includes theRope, the same id listed in CompletedQuests.
            CardUtils.CreateCardInDrawPile(context, new CardDataID("sinnersMight"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("arthursPendant"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("skeleton"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("sword"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("sword"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("theRope"),
                false);
            CardUtils.CreateCardInDrawPile(context, new CardDataID("thePilgrim"),
                false);
        }

        internal override string[] CompletedQuests()
        {
            // Marks the theRope quest completed for this scene.
            return new[]
            {
                "theRope",
            };
        }

        internal override string[] FailedQuests()
        {
            // An empty array, not null: no quest has failed.
            return new string[0];
        }

        internal override BoardLocationEntityComponent.Type BoardLocationType()
        {
            return BoardLocationEntityComponent.Type.Dark;
        }

        public override IEnumerable<IActionData> Run(VideoGameState vgs,
            GameContext context, Viewport viewport)
        {
            context.ReplaceCollectedGold(42);
            context.ReplaceCollectedKeys(3);
            // Code after this yield runs only when the caller resumes the iterator. First throws
            // if no card sits at a location, and the null-forgiving cast ends in a
            // NullReferenceException if the entity is not an ICardFlippedEntity.
            yield return WaitUntilTurnDone(context);
            (context._GetCardsWithBoardLocation(
                BoardLocation.Create(3, 0)).First() as ICardFlippedEntity)!.isCardFlipped =
                true;
            (context._GetCardsWithBoardLocation(
                BoardLocation.Create(1, 4)).First() as ICardFlippedEntity)!.isCardFlipped =
                true;
            // Moves the mouse to a hover position for the card at (1, 1) before any screenshot is
            // taken.
            yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(1, 1));

            // Each key becomes the screenshot file name, and each value is the window width and
            // height in pixels; landscape entries are wider than tall and the rest are portrait.
            // Keys must be unique or the initializer throws, while one size may appear under two
            // keys, as 1080x1920 and 1080x2400 do.
            var sizes = new Dictionary<string, Vector2>()
            {
                {
                    "landscape_1920x1080", new Vector2(1920, 1080)
                },
                {
                    "landscape_2560x1440", new Vector2(2560, 1440)
                },
                {
                    "landscape_2560x1600", new Vector2(2560, 1600)
                },
                {
                    "landscape_3840x2160", new Vector2(3840, 2160)
                },
                {
                    "landscape_3440x1440", new Vector2(3440, 1440)
                },
                {
                    "landscape_1366x768", new Vector2(1366, 768)
                },
                {
                    "landscape_1280x720", new Vector2(1280, 720)
                },
                {
                    "Infinix Smart 6 Plus", new Vector2(720, 1640)
                },
                {
                    "Z Fold 5", new Vector2(1768, 2208)
                },
                {
                    "Nexus 6P", new Vector2(1440, 2560)
                },
                {
                    "Nexus 5X", new Vector2(1080, 1920)
                },
                {
                    "Google Pixel 8 Pro", new Vector2(1344, 2992)
                },
                {
                    "Google Pixel 7 Pro", new Vector2(1440, 3120)
                },
                {
                    "Google Pixel 4 XL", new Vector2(869, 1440)
                },
                {
                    "Google Pixel 4", new Vector2(1080, 2280)
                },
                {
                    "Google Pixel 3a XL", new Vector2(1080, 2160)
                },
                {
                    "Google Pixel 3a", new Vector2(1080, 2220)
                },
                {
                    "Google Pixel 3 XL", new Vector2(1440, 2960)
                },
                {
                    "One Plus 9", new Vector2(1080, 2400)
                },
                {
                    "One Plus 9 downsized", new Vector2(963, 2141)
                },
                {
                    "Samsung Galaxy Note 10+", new Vector2(1440, 3040)
                },
                {
                    "Nexus 9", new Vector2(1536, 2048)
                },
                {
                    "Nexus 7 (2013)", new Vector2(1200, 1920)
                },
                {
                    "Pixel C", new Vector2(1800, 2560)
                },
                {
                    "Samsung Galaxy Tab 10", new Vector2(800, 1280)
                },
                {
                    "Chromebook Pixel", new Vector2(1700, 2560)
                },
                {
                    "Huawei P10", new Vector2(1080, 1920)
                },
                {
                    "Tecno Pova 4", new Vector2(720, 1600)
                },
                {
                    "Xperia 10 V", new Vector2(1080, 2520)
                },
                {
                    "Samsung Galaxy Edge S20 FE", new Vector2(1080, 2400)
                },
                {
                    "Xperia 10 V downsized", new Vector2(918, 2141)
                },
            };

            foreach (var kv in sizes)
            {
                // A DelayAction is yielded between the resize and the capture, so the capture only
                // runs once the caller resumes after that action.
                OS.WindowSize = kv.Value;
                yield return new DelayAction(100);
                // Saves under renderTestMobile/, with the key as the file name, spaces and
                // parentheses included.
                ScreenshotUtils.Save(viewport, false,
                    "renderTestMobile/" + kv.Key + ".png");
            }

            // Reached only after every size has been captured; quits with exit code -1.
            viewport.GetTree().Quit(-1);
        }
    }
}
