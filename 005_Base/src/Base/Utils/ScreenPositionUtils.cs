/*
 * Works out the screen layout around a card board: card size and margin from screen size and
 * orientation, the centre of each board slot, and the places for piles, gear, indicators and
 * buttons. Most methods read layout values from Invariants, such as CardSizeScreen,
 * CardMarginScreen, SizeScreen and PortraitMode, so those must be set before positions mean
 * anything. In portrait, placements hang off CalculateTopPortraitY and CalculateBottomPortraitY.
 * In landscape, they hang off the left and right side board X values. Sizes are floored to
 * multiples of the pixel-art scale.
 */
using System;
using Base.Board;
using Base.Card;
using Godot;

namespace Base.Utils;

public static class ScreenPositionUtils
{
    /// <summary>
    /// Returns (card size, card margin). The margin starts from a small count of art pixels chosen
    /// by aspect ratio, then is scaled by two and by pixelartScale.
    /// </summary>
    public static (Vector2, Vector2) CalculateCardSizeScreenAndMarginV2(bool portraitMode, Vector2 screenSize, int pixelartScale, Margins boardMargins)
    {
        Vector2 pixelCount;
        if (portraitMode)
        {
            var aspectRatio = screenSize.y / screenSize.x;
            if (aspectRatio < 16.0f / 9.0f)
            {
                pixelCount = new Vector2(1.0f, 2.0f);
            }
            else
            {
                pixelCount = new Vector2(1.0f, 4.0f);
            }
        }
        else
        {
            var aspectRatio = screenSize.x / screenSize.y;
            if (aspectRatio <= 4.0f / 3.0f)
            {
                pixelCount = new Vector2(2.0f, 2.0f);
            }
            else if (aspectRatio < 16.0f / 9.0f)
            {
                pixelCount = new Vector2(6.0f, 2.0f);
            }
            else
            {
                pixelCount = new Vector2(12.0f, 2.0f);
            }
        }

        // Example: a landscape screen of 2560x1080 (ratio about 2.37) picks (12,2). With scale 4,
        // the margin is (96,16).
        var cardMargin = pixelCount * 2.0f * pixelartScale;

        Vector2 cardSizeScreen;
        var aspectRatioCard = 1.2f;
        if (portraitMode)
        {
            // In portrait, five columns share the width inside the left and right board margins,
            // and the card height follows the 1.2 aspect.
            var maxWidth = (screenSize.x - boardMargins.L - boardMargins.R) / 5.0f;
            var estimatedWidth = maxWidth - cardMargin.x;
            var estimatedHeight = estimatedWidth * aspectRatioCard;
            var totalHeight = (estimatedHeight + cardMargin.y) * 7.7f; // 6 + 1 + 0.7
            var diff = totalHeight - screenSize.y;
            if (diff > 0)
            {
                // The overflow is spread over the 7.7 row heights, and the width shrinks by the
                // matching amount. Example for 1000x2000 with zero margins at scale 4: margin
                // (8,32), width 192, height 230.4, total 2020.48, yDiff 2.66, xDiff 2.22. The card
                // floors to (188,224), and the x margin floors back to 8.
                var yDiff = diff / 7.7f;
                var xDiff = yDiff / aspectRatioCard;
                estimatedWidth -= xDiff;
                estimatedHeight -= yDiff;

                cardMargin = new Vector2(RoundToPixelGridInternal(cardMargin.x + xDiff, pixelartScale), cardMargin.y);
            }
            else
            {
                // Screen space not filled, enlarge card margins
                diff = screenSize.y - (estimatedHeight + cardMargin.y) * 8.0f; // 6 + 2
                // Leftover height is shared among eight rows and added to the vertical margin
                // only.
                if (diff > 0)
                {
                    cardMargin = new Vector2(cardMargin.x, RoundToPixelGridInternal(cardMargin.y + diff / 8.0f, pixelartScale));
                }
            }

            cardSizeScreen = RoundToPixelGridInternal(new Vector2(estimatedWidth, estimatedHeight), pixelartScale);
        }
        else
        {
            // In landscape, five rows share the height inside the top and bottom margins. The
            // width is the height divided by 1.2.
            var maxHeight = (screenSize.y - boardMargins.T - boardMargins.B) / 5.0f;
            var estimatedHeight = maxHeight - cardMargin.y;
            var estimatedWidth = estimatedHeight / aspectRatioCard;
            cardSizeScreen = RoundToPixelGridInternal(new Vector2(estimatedWidth, estimatedHeight), pixelartScale);
        }

        return (cardSizeScreen, cardMargin);
    }

    /// <summary>
    /// Returns the centre of a slot. Columns are always centred on the screen: x = mid + (col -
    /// columns/2 + 0.5) * pitch, so with 5 columns, col 2 lands on mid. In portrait, the rows end
    /// at the bottom board margin, so the last row sits lowest. In landscape, the rows are centred.
    /// </summary>
    public static Vector2 CalculateBoardPositionScreen(this BoardLocation location)
    {
        var cardWidthWithMargin = Invariants.CardSizeScreen.x + Invariants.CardMarginScreen.x;
        var cardHeightWithMargin = Invariants.CardSizeScreen.y + Invariants.CardMarginScreen.y;

        float x, y;
        if (Invariants.PortraitMode)
        {
            x = Invariants.SizeScreen.x / 2.0f +
                ((-Invariants.BoardColumns / 2.0f) + 0.5f + location.Col) * cardWidthWithMargin;


            y = Invariants.SizeScreen.y + ((-Invariants.BoardRows) + 0.5f + location.Row) * cardHeightWithMargin - Invariants.BoardMarginScreen.B;

            return new Vector2(x, y) + Invariants.BoardOffset;
        }

        x = Invariants.SizeScreen.x / 2.0f +
            ((-Invariants.BoardColumns / 2.0f) + 0.5f + location.Col) * cardWidthWithMargin;
        y = Invariants.SizeScreen.y / 2.0f +
            ((-Invariants.BoardRows / 2.0f) + 0.5f + location.Row) * cardHeightWithMargin;
        return new Vector2(x, y) + Invariants.BoardOffset;
    }

    // BlockCommonDescription, CardHint
    // Used for info about married card, trap triggered/disarmed
    public static (Vector2, Vector2) CalculateCardDescriptionPositionAndSize(bool largeDescription, int crispScale)
    {
        // Both results are in a space scaled by crispScale. The width leaves one art pixel on each
        // side. The trailing .y on each temporary vector just picks its y component.
        var widthPixelPadding = Invariants.PixelartScale;
        var width = (Invariants.CardSizeScreen.x - 2 * Invariants.PixelartScale) * crispScale;
        var heightPixelPadding = 0;

        float tlpos, pixelSize;
        if (largeDescription)
        {
            // A large description fills the card below its top area, leaving one art pixel above
            // and below.
            pixelSize = new Vector2(width,
                    (Invariants.CardSizeScreen.y * crispScale) - (Invariants.CardTopHeight * crispScale) -
                    (2 * Invariants.PixelartScale * crispScale))
                .y;
            tlpos = new Vector2(widthPixelPadding * crispScale,
                Invariants.CardTopHeight * crispScale + Invariants.PixelartScale * crispScale).y;
        }
        else
        {
            // A small description is about 40% of the card height, minus one art pixel, and is
            // anchored one art pixel above the card bottom.
            var pixelHeight =
                (RoundToPixelGrid(Invariants.CardSizeScreen.y * 0.4f) - Invariants.PixelartScale) * crispScale;
            pixelSize = new Vector2(width, pixelHeight + heightPixelPadding).y;
            tlpos = new Vector2(widthPixelPadding * crispScale,
                (Invariants.CardSizeScreen.y * crispScale) - pixelHeight - Invariants.PixelartScale * crispScale).y;
        }

        return (new Vector2(widthPixelPadding * crispScale, tlpos), new Vector2(width, pixelSize));
    }

    // CardMetadataLabel
    public static Vector2 CalculateOffScreenDealCardPosition()
    {
        // This reuses the slot formula at a fixed location, so the point moves with the board
        // layout.
        var pos = CalculateBoardPositionScreen(BoardLocation.CreateUnsafe(6, 2));
        return pos;
    }

    public static Vector2 CalculateDrawPileBottomCenterPositionScreen(CardArea pile)
    {
        if (Invariants.PortraitMode)
        {
            switch (pile)
            {
                case CardArea.HeroDrawPile:
                    {
                        var slotPos = CalculateBoardPositionScreen(BoardLocation.Create(0, 0));
                        // In portrait, piles sit on the line just above the board and are shifted
                        // a quarter card inward from the slot's x.
                        return new Vector2(slotPos.x + Invariants.CardSizeScreen.x / 4.0f, CalculateBottomPortraitY());
                    }
                case CardArea.EnemyDrawPile:
                    {
                        var slotPos = CalculateBoardPositionScreen(BoardLocation.Create(0, 4));
                        return new Vector2(slotPos.x - Invariants.CardSizeScreen.x / 4.0f, CalculateBottomPortraitY());
                    }
                default:
                    // Any other card area throws, and so does the landscape branch below.
                    throw new Exception("Invalid pile");
            }
        }

        switch (pile)
        {
            case CardArea.HeroDrawPile:
                {
                    var slotPos = CalculateBoardPositionScreen(BoardLocation.Create(4, 0));
                    // In landscape, y is the lower edge of the slot: its centre plus half a card.
                    var y = slotPos.y + Invariants.CardSizeScreen.y / 2.0f;
                    return new Vector2(CalculateLeftLandscapeSideboardX(), y);
                }
            case CardArea.EnemyDrawPile:
                {
                    var slotPos = CalculateBoardPositionScreen(
                        BoardLocation.Create(Invariants.BoardRows - 1, Invariants.BoardColumns - 1));
                    var y = slotPos.y + Invariants.CardSizeScreen.y / 2.0f;
                    return new Vector2(CalculateRightLandscapeSideboardX(), y);
                }
            default:
                throw new Exception("Invalid pile");
        }
    }

    public static float CalculateTopPortraitY()
    {
        // The top band starts 18 art pixels below the safe-area margin.
        return Invariants.PixelartScale * 18 + Invariants.TopSafeAreaMargin;
    }

    public static float CalculateMiddlePortraitY()
    {
        return (CalculateBottomPortraitY() + CalculateTopPortraitY()) / 2.0f;
    }

    public static float CalculateBottomPortraitY()
    {
        // This is row 0's top edge minus the board top margin, half a card margin and two art
        // pixels, so it sits just above the board in portrait.
        return CalculateBoardPositionScreen(BoardLocation.Create(0, 0)).y - Invariants.CardSizeScreen.y / 2.0f -
               Invariants.BoardMarginScreen.T - Invariants.CardMarginScreen.y / 2.0f - Invariants.PixelartScale * 2;
    }

    // Landscape mode utils
    public static float CalculateLeftLandscapeSideboardX()
    {
        var boardWidth = Invariants.BoardMarginScreen.L + 5.0f * (Invariants.CardSizeScreen.x + Invariants.CardMarginScreen.x);
        // This lands in the middle of the left gutter. Example: width 1920, zero margins, pitch
        // 200 gives a board 1000 wide, an offset of 460 and x=230.
        return Invariants.SizeScreen.x / 2 - boardWidth/2 - (CalculateLandscapeSideBoardOffsetX() / 2);
    }

    public static float CalculateRightLandscapeSideboardX()
    {
        var boardWidth = Invariants.BoardMarginScreen.R + 5.0f * (Invariants.CardSizeScreen.x + Invariants.CardMarginScreen.x);
        return Invariants.SizeScreen.x / 2 + boardWidth/2 + (CalculateLandscapeSideBoardOffsetX() / 2);
    }

    private static float CalculateLandscapeSideBoardOffsetX()
    {
        var boardWidth = Invariants.BoardMarginScreen.L + Invariants.BoardMarginScreen.R + 5.0f *  (Invariants.CardSizeScreen.x + Invariants.CardMarginScreen.x);
        // The result is the width of each side gutter outside the full board.
        return (Invariants.SizeScreen.x - boardWidth) / 2;
    }

    // Piles
    public static Vector2 CalculateTrinketsBottomCenterPositionScreen()
    {
        if (Invariants.PortraitMode)
        {
            // The two GearPileLabelHeight terms cancel, so y is the middle line plus half a card
            // minus 13 art pixels.
            return new Vector2(Invariants.SizeScreen.x / 2.0f,
                CalculateMiddlePortraitY() + Invariants.CardSizeScreen.y / 2.0f + Invariants.GearPileLabelHeight -
                Invariants.PixelartScale * 13 - Invariants.GearPileLabelHeight);
        }

        var slotPos = CalculateBoardPositionScreen(BoardLocation.Create(2, 0));
        return new Vector2(CalculateLeftLandscapeSideboardX(), slotPos.y - Invariants.CardSizeScreen.y * 0.25f);
    }

    public static Vector2 CalculateQuestsBottomCenterPositionScreen()
    {
        if (Invariants.PortraitMode)
        {
            return new Vector2(Invariants.SizeScreen.x / 2.0f,
                CalculateMiddlePortraitY() + Invariants.CardSizeScreen.y / 2.0f + Invariants.GearPileLabelHeight +
                Invariants.PixelartScale * 5);
        }

        var x = CalculateRightLandscapeSideboardX();
        // The quests pile sits 39 pixels plus 38 art pixels below the gold indicator.
        var yExtra = CalculateGoldIndicatorPositionScreen().y + 39 + 16 * Invariants.PixelartScale +
                     22 * Invariants.PixelartScale;
        return new Vector2(x, yExtra);
    }

    // Other UI
    // Turn info panel at the upper right corner
    public static Vector2 CalculateFloorInfoPositionScreen()
    {
        if (Invariants.PortraitMode)
        {
            // Only x is taken from this off-board location. y comes from the top portrait band.
            var centered = CalculateBoardPositionScreen(BoardLocation.CreateUnsafe(-2, 2));
            return new Vector2(centered.x, CalculateTopPortraitY());
        }

        // Despite its name, this holds the right side board x coordinate.
        var boardWidth = CalculateRightLandscapeSideboardX();
        return new Vector2(boardWidth, 25 * Invariants.PixelartScale);
    }

    public static Vector2 CalculateGoldIndicatorPositionScreen()
    {
        if (Invariants.PortraitMode)
        {
            return new Vector2(Invariants.SizeScreen.x - 29 * Invariants.PixelartScale,
                CalculateTopPortraitY());
        }

        var floorInfoPosition = CalculateFloorInfoPositionScreen();
        var boardWidth = CalculateRightLandscapeSideboardX();
        // The gold and key indicators share a row 85 art pixels below the floor info, 17 art
        // pixels left and 28 right of the side board x.
        return new Vector2(boardWidth - 17 * Invariants.PixelartScale,
            floorInfoPosition.y + 85 * Invariants.PixelartScale);
    }

    public static Vector2 CalculateKeyIndicatorPositionScreen()
    {
        if (Invariants.PortraitMode)
        {
            return new Vector2(Invariants.SizeScreen.x - 22 * Invariants.PixelartScale,
                CalculateTopPortraitY() + 27 * Invariants.PixelartScale);
        }

        var floorInfoPosition = CalculateFloorInfoPositionScreen();
        var boardWidth = CalculateRightLandscapeSideboardX();
        return new Vector2(boardWidth + 28 * Invariants.PixelartScale,
            floorInfoPosition.y + 85 * Invariants.PixelartScale);
    }

    public static Vector2 CalculateWingedKeyIndicatorPositionScreen()
    {
        if (Invariants.PortraitMode)
        {
            return new Vector2(Invariants.SizeScreen.x / 2.0f,
                CalculateBottomPortraitY() - 18 * Invariants.PixelartScale);
        }

        var floorInfoPosition = CalculateFloorInfoPositionScreen();
        var boardWidth = CalculateRightLandscapeSideboardX();
        return new Vector2(boardWidth, floorInfoPosition.y + 52 * Invariants.PixelartScale);
    }

    public static Vector2 CalculateHeroGearPositionScreen(CardArea pile)
    {
        if (Invariants.PortraitMode)
        {
            switch (pile)
            {
                case CardArea.HeroGearArmor:
                    {
                        // Armor and weapon sit 1.5 card widths to either side of this slot's x, on
                        // the middle portrait line.
                        var enemySlot1 = CalculateBoardPositionScreen(BoardLocation.CreateUnsafe(-1, 2));
                        return new Vector2(enemySlot1.x + Invariants.CardSizeScreen.x + Invariants.CardSizeScreen.x / 2,
                            CalculateMiddlePortraitY());
                    }
                case CardArea.HeroGearWeapon:
                    {
                        var enemySlot1 = CalculateBoardPositionScreen(BoardLocation.CreateUnsafe(-1, 2));
                        return new Vector2(enemySlot1.x - Invariants.CardSizeScreen.x - Invariants.CardSizeScreen.x / 2,
                            CalculateMiddlePortraitY());
                    }
                default:
                    throw new Exception("Invalid pile");
            }
        }

        var additional = 0.0f;
        switch (pile)
        {
            case CardArea.HeroGearArmor:
                {
                    var slot = CalculateBoardPositionScreen(BoardLocation.Create(4, 0));
                    var boardWidth = CalculateRightLandscapeSideboardX();
                    // The gear is raised above slot (4,0) by at least 150 pixels, or by three
                    // quarters of a card if that is larger. additional is zero, so x equals the
                    // side board x.
                    var y = slot.y - Mathf.Max(150.0f, Invariants.CardSizeScreen.y / 4.0f * 3.0f);
                    return new Vector2(boardWidth - additional / 1.0f, y);
                }
            case CardArea.HeroGearWeapon:
                {
                    var slot = CalculateBoardPositionScreen(BoardLocation.Create(4, 0));
                    var boardWidth = CalculateLeftLandscapeSideboardX();
                    var y = slot.y - Mathf.Max(150.0f, Invariants.CardSizeScreen.y / 4.0f * 3.0f);
                    return new Vector2(boardWidth + additional / 1.0f, y);
                }
            default:
                throw new Exception("Invalid pile");
        }
    }

    // Used to roundToPixelGrid and avoid bleeding from pixelart, toPixelGrid in pipeline
    public static float RoundToPixelGrid(float x, int additionalScale = 1)
    {
        // The grid step is PixelartScale times additionalScale.
        return RoundToPixelGridInternal(x, Invariants.PixelartScale * additionalScale);
    }

    public static Vector2 RoundToPixelGrid(this Vector2 a, int additionalScale = 1)
    {
        return RoundToPixelGridInternal(a, Invariants.PixelartScale * additionalScale);
    }

    public static float RoundToPixelGridInternal(float x, int scale)
    {
        // This floors rather than rounds. Example: 10.9 with scale 4 gives floor(2.725)*4 = 8, and
        // -1 gives -4.
        var floor = Mathf.FloorToInt(x / scale) * scale;
        return floor;
    }

    public static Vector2 RoundToPixelGridInternal(Vector2 x, int scale)
    {
        return new Vector2(RoundToPixelGridInternal(x.x, scale), RoundToPixelGridInternal(x.y, scale));
    }


    public static Vector2 CalculateMenuButtonTopLeftPosition()
    {
        if (Invariants.PortraitMode)
        {
            return new Vector2(20.0f, 20.0f + Invariants.TopSafeAreaMargin);
        }

        // Landscape screens no larger than 1280x800 get a tighter 5 pixel inset.
        if (Invariants.SizeScreen.x <= 1280 && Invariants.SizeScreen.y <= 800)
        {
            return new Vector2(5.0f, 5.0f + Invariants.TopSafeAreaMargin);
        }

        return new Vector2(20.0f, 20.0f + Invariants.TopSafeAreaMargin);
    }

    public static Vector2 CalculateUndoButtonTopCenterPosition()
    {
        if (Invariants.PortraitMode)
        {
            return new Vector2(210.0f, 20.0f + Invariants.TopSafeAreaMargin);
        }

        if (Invariants.SizeScreen.x <= 1280 && Invariants.SizeScreen.y <= 800)
        {
            return new Vector2(180.0f, 5.0f + Invariants.TopSafeAreaMargin);
        }

        return new Vector2(220.0f, 20.0f + Invariants.TopSafeAreaMargin);
    }
}
