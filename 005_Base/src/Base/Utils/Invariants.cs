/*
 * Holds screen-dependent layout state as static fields for the rest of the code to read: screen
 * size and orientation, the integer pixel-art scale, board and card sizes, and card font sizes.
 * Update takes the current window facts and recomputes the derived values only when one of them
 * differs from the stored copy. It works in a fixed order: orientation, pixel-art scale, board
 * margins, card size, then font sizes fitted to that card size. Until the first recompute, every
 * field holds its initializer value.
 */
using System;
using System.Linq;
using Base.MyFont;
using Godot;

namespace Base.Utils
{
    public class Margins
    {
        public readonly float T;
        public readonly float B;
        public readonly float L;
        public readonly float R;

        public Margins(float t, float b, float l, float r)
        {
            this.T = t;
            this.B = b;
            this.L = l;
            this.R = r;
        }
    }

    public static class Invariants
    {
        public enum VSCanvasItemZIndex { UI = 4096 }

        public static OS.ScreenOrientationEnum StoredScreenOrientation;
        public static Vector2 CardSizeScreen { get; private set; } = new Vector2(1, 1);
        public static Margins BoardMarginScreen = new Margins(0, 0, 0, 0);
        public static Vector2 BoardOffset = new Vector2(0, 0);
        public static Vector2 CardMarginScreen = new Vector2(0, 0);
        public static Vector2 SizeScreen { get; private set; } = new Vector2(1, 1);

        public static float GearPileMargin { get; private set; } = 0;

        public static int BoardRows =  5;
        public static int BoardColumns = 5;
        /// <summary>
        /// These are computed once when the class is initialized, so later assignments to BoardRows
        /// or BoardColumns do not change them.
        /// </summary>
        public static int LastRow = BoardRows - 1;
        public static int LastColumn = BoardColumns - 1;
        public static bool PortraitMode = true;
        public static int PixelartScale = 1;

        public static float AspectRatio = 1.0f;

        public static int MaxFullSizeCardsInStack =  4;
        public static int MaxVisibleCardsInStack = 12;

        public static float TopSafeAreaMargin = 0;

        // comes with the pixelart design
        public static int CardTopHeight = 13;
        public static float GearPileLabelHeight = 45;

        public static bool IsWindowMaximized = false;

        public static bool IsFullscreen = false;

        /// <summary>
        /// True on Android or iOS, or whenever ForceMobile is set.
        /// </summary>
        public static bool IsMobile() =>
            OS.GetName() == "Android" ||
            OS.GetName() == "iOS"
            || ForceMobile;


        public static int CardNameFontSizeShort = 1;
        public static int CardDescriptionFontSizeRegular = 1;
        public static int CardDescriptionFontSizeLarge = 1;

        public static int Hash = 0;

        private static string Lang = "";

        public static bool ForceMobile = false;
        public static int ForcePixelartScale = -1;

        public static bool Update(
            Vector2 sizeScreen,
            bool isWindowMaximized,
            bool isFullscreen,
            OS.ScreenOrientationEnum screenOrientation,
            string lang)
        {
            // Any single changed input triggers a full recompute. When all inputs match, nothing
            // is touched and false is returned.
            if (sizeScreen.x != SizeScreen.x ||
                sizeScreen.y != SizeScreen.y ||
                isWindowMaximized != IsWindowMaximized ||
                screenOrientation != StoredScreenOrientation ||
                isFullscreen != IsFullscreen ||
                lang != Lang) {
                if (IsMobile()) {
                    // On mobile, the top of the window safe area becomes the top margin; on other
                    // platforms it is 0.
                    TopSafeAreaMargin = OS.GetWindowSafeArea().Position.y;
                } else {
                    TopSafeAreaMargin = 0;
                }

                SizeScreen = sizeScreen;
                IsWindowMaximized = isWindowMaximized;
                StoredScreenOrientation = screenOrientation;
                IsFullscreen = isFullscreen;
                Lang = lang;

                // Portrait means strictly taller than wide, so a square screen counts as
                // landscape.
                PortraitMode = sizeScreen.y > sizeScreen.x;


                AspectRatio = SizeScreen.x / SizeScreen.y;

                MaxFullSizeCardsInStack = PortraitMode ? 3 : 4;

                const int TexturePixelsPerUi = 32;
                // Portrait divides the height by 8 and landscape by 5, then the result is
                // multiplied by 0.46, divided by TexturePixelsPerUi, rounded, and clamped to at
                // least 1. Example: portrait height 1920 gives 1920/8*0.46/32 = 3.45, rounded to
                // 3; landscape height 1080 gives 1080/5*0.46/32 = 3.105, also 3.
                var pixelartScale = ((PortraitMode ? SizeScreen.y / 8 : SizeScreen.y / 5) * 0.46f) / TexturePixelsPerUi;
                var pixelartScaleWithFraction = Math.Max(0, pixelartScale);
                PixelartScale = Mathf.Max(1, Mathf.RoundToInt(pixelartScaleWithFraction));

                // A positive ForcePixelartScale replaces the computed value. Everything below is
                // sized from PixelartScale. At scale 3, the board margins are 9 top and bottom and
                // 12 left and right in portrait, swapped in landscape, and the card size is
                // derived from those margins.
                if (ForcePixelartScale > 0) {
                    PixelartScale = ForcePixelartScale;
                }

                // 5 fields, 1 pixel on each side around board for outline,
                // 1 pixel in between to preserve ratio on 9-patch (could also be more, not sure)
                BoardMarginScreen = PortraitMode ? new Margins(3 * PixelartScale, 3 * PixelartScale,
                    4 * PixelartScale, 4 * PixelartScale) : new Margins(4 * PixelartScale,
                    4 * PixelartScale, 3 * PixelartScale, 3 * PixelartScale);


                (CardSizeScreen, CardMarginScreen) =
                    ScreenPositionUtils.CalculateCardSizeScreenAndMarginV2(PortraitMode, sizeScreen, PixelartScale, BoardMarginScreen);
                BoardOffset = new Vector2(0, 0);

                GearPileMargin = 3 * PixelartScale;

                CardTopHeight = 13 * PixelartScale;

                var fontNameToLoad = "res://assets/DynamicFonts/card_name.tres";
                var fontDescriptionToLoad = "res://assets/DynamicFonts/card_description_normal.tres";
                // Japanese and both Chinese variants load their own font resources; every other
                // language uses the default pair.
                if (lang == "ja") {
                    fontNameToLoad = "res://assets/DynamicFonts/card_description_bold_jp.tres";
                    fontDescriptionToLoad = "res://assets/DynamicFonts/card_description_normal_jp.tres";
                } else if (lang == "zh" || lang == "zh_Hant") {
                    fontNameToLoad = "res://assets/DynamicFonts/card_description_bold_cn.tres";
                    fontDescriptionToLoad = "res://assets/DynamicFonts/card_description_normal_cn.tres";
                }

                var cardNameFont = ResourceLoader.Load<DynamicFont>(fontNameToLoad);
                var cardDescriptionFont = ResourceLoader.Load<DynamicFont>(fontDescriptionToLoad);

                // These font sizes are fitted to the card size computed just above, so the calls
                // must stay after CardSizeScreen is set. Only the first item of each returned
                // tuple is kept.
                CardNameFontSizeShort = FontUtils.FindBestFontSize(
                    cardNameFont,
                    0x10,
                    "XXXXXXXXX",
                    CardSizeScreen.x,
                    CardSizeScreen.y,
                    128,
                    0).Item1;
                // The regular-size sample is three lines of x's whose length depends on language
                // and orientation. It is fitted into the card width minus 4 pixel-art units and 40
                // percent of the card height.
                var maxCardDescriptionStrLong =
                    string.Join("\n", Enumerable.Repeat(GetCardDescriptionPlaceholderString(PortraitMode, Lang), 3));
                CardDescriptionFontSizeRegular = FontUtils.FindBestFontSize(
                    cardDescriptionFont,
                    0x10,
                    maxCardDescriptionStrLong,
                    CardSizeScreen.x - PixelartScale * 4,
                    CardSizeScreen.y * 0.40f,
                    64,
                    3).Item1;
                // The large-size sample is three lines of 14 x's, given 80 percent of the card
                // height minus 2 units.
                var maxCardDescriptionStrShort =
                    string.Join("\n", Enumerable.Repeat("xxxxxxxxxxxxxx", 3));
                CardDescriptionFontSizeLarge = FontUtils.FindBestFontSize(
                    cardDescriptionFont,
                    0x10,
                    maxCardDescriptionStrShort,
                    CardSizeScreen.x - PixelartScale * 6,
                    CardSizeScreen.y * 0.80f - PixelartScale * 2,
                    64,
                    3).Item1;


                // HashCode.Combine is seeded per process, so Hash can only be compared within one
                // run.
                Hash = System.HashCode.Combine(
                    sizeScreen.x,
                    sizeScreen.y,
                    isWindowMaximized,
                    isFullscreen,
                    screenOrientation,
                    PixelartScale,
                    Lang);
                return true;
            }

            return false;
        }

        /**
         * Text height is assumed to be relatively independent of characters
         * Text length (=> #lines) is assumed to be relatively
         * independent from downwards growing descenders (like g, y, p), because exactly
         * those characters are often shorter in translations.
         *
         * So there are three "extremes" to test against: non-ascending/descending characters,
         * descending and ascending characters
         *
         * Moreover, we decided that it is OK to have (x,X,0) rendered
         * differently higher than other text. It would be harder to find out the we need to overflow and we
         * would need to make the font smaller, possibly to different sizes than regularly
         * on the same screen, which might look worse.
         */
        private static string GetCardDescriptionPlaceholderString(bool portrait, string lang)
        {
            // German gets 20 characters and every other language 16, and portrait removes 2.
            // German in portrait yields 18 x's; other languages yield 14.
            int maxLength;
            if (lang == "de")
            {
                maxLength = 0x14;
            }
            else if (lang == "ja")
            {
                maxLength = 0x10;
            }
            else
            {
                maxLength = 0x10;
            }

            if (portrait) maxLength -= 0x02;

            return new string(Enumerable.Repeat('x', (int)maxLength).ToArray());
        }
    }
}
