/*
 * Draws a panel of trinket portraits from a linked entity's card pile, with counters that pop when
 * they change. Link registers the node as a pile listener, and OnCardsInPile rebuilds the trinket
 * array along with three arrays that share its indexes: portrait scale, text-pop timer and counter
 * text. _Process watches a combined hash so that a new array or changed Invariants reruns
 * UpdateInvariants. It then eases each portrait's scale and counter state and calls Update, so
 * _Draw repaints each trinket at a position from CalculateNormalizedTrinketCenterPos inside
 * trinketWrapperSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Godot;
using static CardStuff.Utils.BitmapFontReplacerAutoloader;
using Base.Utils;

namespace CardStuff.Nodes
{
    public class TrinketsNode : Control, ILinkable, IGameCardsInPileListener
    {
        GameEntity entity;
        /// <summary>
        /// Last combined hash of Invariants.Hash and the trinkets array reference; a mismatch
        /// schedules layout passes.
        /// </summary>
        int hash = 0;
        int updateInvariants = 0;

        /// <summary>
        /// portraitScaling, textChangeFactor and texts stay the same length as trinkets and share
        /// its indexes; OnCardsInPile resizes all three together.
        /// </summary>
        GameEntity[] trinkets = new GameEntity[0];
        float[] portraitScaling = new float[0];
        float[] textChangeFactor = new float[0];
        string[] texts = new string[0];

        BitmapFont centerFont;
        /// <summary>
        /// Area that normalized centers from 0 to 1 are mapped into, inset by half a trinket plus
        /// the margins; set by UpdateInvariants.
        /// </summary>
        Rect2 trinketWrapperSize = new Rect2(0, 0, 0, 0);

        public override void _Ready()
        {
            centerFont = expressionPro16New ?? ResourceLoader.Load<BitmapFont>("res://assets/BitmapFonts/expressionPro16.tres");

            GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEntered));
            GetNode<Control>("%InputCatcher").Connect("mouse_exited", this, nameof(MouseExited));

            UpdateInvariants();
        }

        public override void _Process(float delta)
        {
            // The array reference is part of the hash, so a new array from OnCardsInPile counts as
            // a change even when Invariants did not change.
            var newHash = HashCode.Combine(Invariants.Hash, trinkets);
            if (hash != newHash)
            {
                // Two passes, this frame and the next, so the second pass reads %TrinketWrapper's
                // RectSize after the resize made by the first.
                updateInvariants = 2;
                hash = newHash;
            }

            if (updateInvariants > 0)
            {
                UpdateInvariants();
                --updateInvariants;
            }

            // update portraits

            for (int i = 0; i < trinkets.Length; ++i)
            {
                var trinket = trinkets[i];
                var pScaling = portraitScaling[i];
                var pText = texts[i];

                // Active trinkets grow to 1.5. The step is the square root of the remaining gap
                // times 12 per second, so it slows near the target: from 1.0 to 1.5 at delta 1/60,
                // the first step is about 0.707 * 0.2 = 0.14.
                float targetPScaling = trinket.hasCardActive ? 1.5f : 1.0f;
                float diff = targetPScaling - pScaling;
                float sign = Mathf.Sign(diff);
                float absDiff = Mathf.Abs(diff);
                float stepBase = Mathf.Pow(absDiff, 0.5f);
                float step = stepBase * sign * delta * 12f;

                // Snaps to the target once a step would reach or pass it, which at delta 1/60
                // happens when the gap is 0.04 or less, so the scale never overshoots.
                if (Mathf.Abs(step) >= absDiff)
                {
                    pScaling = targetPScaling;
                }
                else
                {
                    pScaling += step;
                }

                portraitScaling[i] = pScaling;

                textChangeFactor[i] = Mathf.Max(0.0f, textChangeFactor[i] - delta);

                var pText2 = "";
                if (trinket.hasTrinketCounter)
                {
                    pText2 = trinket.trinketCounter.counter.ToString();
                }

                // Any change of counter text restarts the 0.5 second pop; new slots start with
                // empty text, so a trinket that already has a counter pops on its first frame.
                if (pText2 != pText)
                {
                    texts[i] = pText2;
                    textChangeFactor[i] = 0.5f;
                }
            }

            Update();
        }

        /// <summary>
        /// Sizes the panel from PixelartScale, orientation and trinket count. Example with
        /// PixelartScale 2, landscape and three trinkets: the margins are 8 and 4 and the scale
        /// factor is 2, so the image size is 2*32*2+16 = 144 and the height is 183. The empty-tile
        /// width is 16+64+32 = 112, and three trinkets allow two per page, giving 16+2*64 = 144.
        /// The width is therefore max(112, min(maxScreenSize, 144)).
        /// </summary>
        void UpdateInvariants()
        {
            int numTrinkets = trinkets.Length;

            float invariantXMargin = Invariants.PixelartScale * 4;
            float invariantYMargin = Invariants.PixelartScale * 2;
            float scaleFactorForXSize = 2.0f;
            if (Invariants.PortraitMode)
            {
                scaleFactorForXSize = numTrinkets < 5 ? 1.0f : 1.2f;
            }
            else
            {
                scaleFactorForXSize = numTrinkets <= 2 ? 1.0f : 2.0f;
            }
            float imageSizeWithMargin = Invariants.PixelartScale * 32 * scaleFactorForXSize + invariantXMargin * 2;

            float verticalSize = imageSizeWithMargin + 39.0f;
            // Landscape screens with an aspect ratio of 1.6 or more allow two card widths; all
            // others allow one and a half.
            float maxScreenSize = (!Invariants.PortraitMode) && Invariants.AspectRatio >= 1.6f ? Invariants.CardSizeScreen.x * 2.0f : Invariants.CardSizeScreen.x * 1.5f;

            float rowWidthByEmptyTile = invariantXMargin * 2 + 32 * Invariants.PixelartScale + 1 * 16 * Invariants.PixelartScale;
            float rowWidthByMaxPerPage;
            if (Invariants.PortraitMode)
            {
                rowWidthByMaxPerPage = invariantXMargin * 2 + Math.Min(numTrinkets, 3) * 32 * Invariants.PixelartScale;
            }
            else
            {
                int maxTrinketsPerPage = numTrinkets < 2 ? 1 : numTrinkets < 5 ? 2 : 3;
                rowWidthByMaxPerPage = invariantXMargin * 2 + maxTrinketsPerPage * 32 * Invariants.PixelartScale;
            }

            // The empty-tile width, which includes room for the 16 pixel %Empty icon, is a floor,
            // so even a panel with no trinkets keeps that width.
            float width = Math.Max(rowWidthByEmptyTile, Math.Min(maxScreenSize, rowWidthByMaxPerPage));

            RectMinSize = RectSize = new Vector2(width, verticalSize);
            Control emptyControl = GetNode<Control>("%Empty");
            emptyControl.RectMinSize = emptyControl.RectSize = new Vector2(16, 16);
            emptyControl.RectPivotOffset = new Vector2(8, 8);
            emptyControl.RectScale = new Vector2(Invariants.PixelartScale, Invariants.PixelartScale);
            GetNode<ScalableNinepatchWrapperNode>("%NinePatchRectWrapper").ScaleFactor = Invariants.PixelartScale;
            if (trinkets.Length == 0)
            {
                Modulate = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
            else
            {
                Modulate = Colors.White;
            }

            int halfTrinketSize = 16 * Invariants.PixelartScale;
            // The origin is half a trinket plus the x margin to the right and half a trinket down.
            // The size shrinks by both margins on each side and by one full trinket, so centers at
            // 0 or 1 keep portraits inside %TrinketWrapper. With PixelartScale 2 the origin is
            // (40, 32).
            trinketWrapperSize = new Rect2(halfTrinketSize + invariantXMargin, halfTrinketSize, GetNode<Control>("%TrinketWrapper").RectSize - new Vector2(invariantXMargin * 2, invariantYMargin * 2) - (halfTrinketSize * 2) * Vector2.One);
        }

        /// <summary>
        /// One trinket sits in the middle and two sit at the left and right edges of the middle
        /// line. From three on, landscape uses two rows and portrait below five uses one row;
        /// indexVertical sets x and indexHorizontal sets the row on y. Landscape with three gives
        /// (0,0), (0.5,1) and (1,0); portrait with three gives (0,0), (0.5,0) and (1,0).
        /// </summary>
        Vector2 CalculateNormalizedTrinketCenterPos(int trinketIndex, int numTrinkets)
        {
            if (numTrinkets == 1)
            {
                return new Vector2(0.5f, 0.5f);
            }
            else if (numTrinkets == 2)
            {
                return new Vector2(trinketIndex * 1.0f, 0.5f);
            }

            var numHorizontal = Invariants.PortraitMode && numTrinkets < 5 ? 1 : 2;
            var numVertical = Mathf.CeilToInt(numTrinkets / (float)numHorizontal);

            var indexVertical = numHorizontal <= 1 ? trinketIndex : trinketIndex / numHorizontal;
            var indexHorizontal = numHorizontal <= 1 ? 0 : trinketIndex % numHorizontal;

            var separationVertical = 1f / (numVertical - 1);
            var separationHorizontal = numHorizontal <= 1 ? 1f : 1f / (numHorizontal - 1);


            // With an odd count, second-row entries shift half a column so they sit between the
            // first row's entries: with five in landscape the rows are at x 0, 0.5 and 1, and at
            // 0.25 and 0.75.
            float centerXVariation = indexHorizontal == 1 && numTrinkets % 2 == 1 ? 0.5f : 0.0f;
            float x = (indexVertical + centerXVariation) * separationVertical;
            
            float y = indexHorizontal * separationHorizontal;

            return new Vector2(x, y);
        }

        public override void _Draw()
        {
            // Active trinkets are collected separately so they are drawn after the inactive ones
            // and end up on top.
            var inactiveList = new List<(GameEntity, Vector2, float, string, float)>();
            var activeList = new List<(GameEntity, Vector2, float, string, float)>();

            int trinketIndex = 0;
            for (int i = 0; i < trinkets.Length; ++i)
            {
                var trinket = trinkets[i];
                var pScaling = portraitScaling[i];
                var pText = texts[i];
                var tChange = textChangeFactor[i];

                var normalizedCenterPos = CalculateNormalizedTrinketCenterPos(trinketIndex, trinkets.Length);
                var centerPos = trinketWrapperSize.Position + normalizedCenterPos * trinketWrapperSize.Size;

                float textScale = 1.0f;
                if (tChange > 0.0f)
                {
                    // change runs from 0 to 1 as the 0.5 second timer runs out. For the first
                    // fifth (0.1 s) the scale is 1 plus the ease of change/0.2; after that it is 2
                    // minus the ease over the remaining 0.4 s.
                    float change = 1.0f - tChange / 0.5f;
                    if (change < 0.2f)
                    {
                        textScale = 1.0f + EasingFunction.EaseInOutCubic(0, 1, change / 0.2f);
                    }
                    else
                    {
                        textScale = 2.0f - EasingFunction.EaseInOutCubic(0, 1, (change - 0.2f) / 0.8f);
                    }
                }

                if (trinket.hasCardActive)
                {
                    activeList.Add((trinket, centerPos, pScaling, pText, textScale));
                }
                else
                {
                    inactiveList.Add((trinket, centerPos, pScaling, pText, textScale));
                }

                ++trinketIndex;
            }

            // Within each group every portrait is drawn before any text, so a portrait from the
            // same group never covers a counter.
            foreach (var (trinket, centerPos, scale, _, _) in inactiveList)
            {
                DrawRenderTargetTrinket(trinket, centerPos, scale);
            }
            foreach (var (_, centerPos, scale, text, textScale) in inactiveList)
            {
                DrawRenderTargetTrinketText(text, centerPos, scale, textScale);
            }
            foreach (var (trinket, centerPos, scale, _, _) in activeList)
            {
                DrawRenderTargetTrinket(trinket, centerPos, scale);
            }
            foreach (var (_, centerPos, scale, text, textScale) in activeList)
            {
                DrawRenderTargetTrinketText(text, centerPos, scale, textScale);
            }
        }

        /// <summary>
        /// Skips cards with no portrait for their BaseID. DrawSetTransform scales all later drawing
        /// by totalScale, so the top-left corner is divided by totalScale to land centered on
        /// centerPos.
        /// </summary>
        void DrawRenderTargetTrinket(GameEntity e, Vector2 centerPos, float scale)
        {
            var totalScale = Invariants.PixelartScale * scale;
            if (Portraits.Instance.P.TryGetValue(e.card.data.BaseID, out var t))
            {
                float x = centerPos.x - t.GetSize().x * totalScale / 2;
                float y = centerPos.y - t.GetSize().y * totalScale / 2;
                DrawSetTransform(Vector2.Zero, 0, new Vector2(totalScale, totalScale));
                DrawTexture(t, new Vector2(x, y) / totalScale);
            }
        }

        void DrawRenderTargetTrinketText(string text, Vector2 centerPos, float scale, float textScale = 2.0f)
        {
            if (text != "")
            {
                float scale2 = Invariants.PixelartScale * textScale;
                // Only the x size is halved, so the string is centered horizontally and starts at
                // centerPos.y; the transform scales it by PixelartScale, the pop scale and the
                // portrait scale.
                var pos = centerPos - centerFont.GetStringSize(text) * scale2 * scale * new Vector2(0.5f, 0);
                DrawSetTransform(pos, 0.0f, new Vector2(scale2, scale2) * scale);
                DrawString(centerFont, Vector2.Zero, text);
            }
        }

        /// <summary>
        /// Expects an earlier Link; stops pile updates and returns the entity that was linked.
        /// </summary>
        public GameEntity Unlink()
        {
            GameEntity lastEntity = entity;
            entity.RemoveGameCardsInPileListener(this);
            entity = null;

            return lastEntity;
        }

        public void Link(GameEntity entity, GameContext context)
        {
            this.entity = entity;
            this.entity.AddGameCardsInPileListener(this);
        }

        /// <summary>
        /// Rebuilds only when the ID count differs from the current trinket count, so a same-length
        /// update keeps the current list. IDs with no matching entity are skipped, so trinkets can
        /// be shorter than cardEntityIDs.
        /// </summary>
        public void OnCardsInPile(GameEntity entity, EntityID[] cardEntityIDs)
        {
            if (cardEntityIDs.Length != trinkets.Length)
            {
                var newTrinkets = new List<GameEntity>();
                if (cardEntityIDs.Length > 0)
                {
                    foreach (var id in cardEntityIDs)
                    {
                        var e = Contexts.sharedInstance.game.GetEntityWithID(id);
                        if (e != null)
                        {
                            newTrinkets.Add(e);
                        }
                    }

                    Modulate = Colors.White;
                    GetNode<Control>("%Empty").Visible = false;
                }
                else
                {
                    Modulate = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                    GetNode<Control>("%Empty").Visible = true;
                }

                var oldTrinketsCount = trinkets.Length;
                // The new array reference changes the hash in _Process and triggers the layout
                // passes; Array.Resize keeps the values at surviving indexes.
                trinkets = newTrinkets.ToArray();
                Array.Resize(ref portraitScaling, trinkets.Length);
                Array.Resize(ref textChangeFactor, trinkets.Length);
                Array.Resize(ref texts, trinkets.Length);

                // Only slots past the old count need defaults; shrinking just drops the tail.
                if (trinkets.Length > oldTrinketsCount)
                {
                    for (int i = oldTrinketsCount; i < trinkets.Length; ++i)
                    {
                        portraitScaling[i] = 1.0f;
                        textChangeFactor[i] = 0.0f;
                        texts[i] = "";
                    }
                }
            }
        }

        void MouseEntered()
        {
            GetNode<Control>("%UISelectionHover").Visible = true;
        }
        void MouseExited()
        {
            GetNode<Control>("%UISelectionHover").Visible = false;
        }

    }
}
