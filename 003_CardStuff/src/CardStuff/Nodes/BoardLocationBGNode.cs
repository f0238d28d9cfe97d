/*
 * Paints the background of one board location: a texture chosen by type, a shade that darkens
 * alternate tiles, fog over an unreachable tile, fog edges toward unreachable neighbours, an
 * optional centre indicator and a short red flash. Other code sets the public and internal target
 * fields. Each frame, _Process eases the current values toward those targets with a
 * frame-rate-independent factor, builds a hash of the values _Draw uses, and asks for a redraw
 * only when that hash changes. Because it is a Tool node, it also runs in the editor.
 */
using System;
using System.Linq;
using Base.Utils;
using Core;
using Godot;
using static BoardLocationEntityComponent.Type;

// ReSharper disable InconsistentNaming

namespace CardStuff.Nodes
{
    [Tool]
    public class BoardLocationBGNode : Control
    {
        public BoardLocationEntityComponent.Type type = Sand;
        internal bool isEven;

        private int hash;
        /// <summary>
        /// Target set by other code; _Process eases currentIsReachable toward it instead of
        /// switching at once.
        /// </summary>
        internal bool targetIsReachable = true;
        /// <summary>
        /// Starts at 1 while the neighbour values start at 0. A new tile therefore begins
        /// reachable, with edge fog toward all four sides until the neighbour targets are eased in.
        /// </summary>
        private float currentIsReachable = 1;
        /// <summary>
        /// One flag per side, indices 0 to 3. _Draw pairs adjacent indices for the corners, with 3
        /// and 0 wrapping around.
        /// </summary>
        public bool[] targetReachableNeighbors = new bool[4];
        private float[] currentReachableNeighbors = new float[4];
        /// <summary>
        /// Starts at 1, so finalDarkening is 0 and a new tile is first drawn black, then fades to
        /// its target shade.
        /// </summary>
        private float currentDarkening = 1;
        internal bool showIndicator;
        /// <summary>
        /// Seeds the MyRandom in _Draw. The Wood splinter layout depends only on this value and the
        /// rect size, so each redraw repeats it.
        /// </summary>
        public int seed;
        /// <summary>
        /// Set in _Process and read in _Draw, so drawing uses the colour from the latest frame, red
        /// flash included.
        /// </summary>
        private Color finalModulateColor = Colors.White;

        private AtlasTexture bgTextureStone;
        private AtlasTexture bgTextureWood;
        private AtlasTexture bgTextureCellar;
        private AtlasTexture bgTextureGravel;
        private AtlasTexture bgTextureGravelBorder;
        private AtlasTexture bgTextureSand;
        private AtlasTexture bgTextureSand2;
        private AtlasTexture bgTextureDark;
        private AtlasTexture bgTextureFogOfWarBorder;
        
        private AtlasTexture indicator;

        public override void _Ready()
        {
            bgTextureStone = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardLocationBGV2.tres");
            bgTextureWood = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardLocationBGWoodPlanks.tres");
            bgTextureCellar = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardLocationBGCellar.tres");
            bgTextureGravel = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardLocationBGGravel.tres");
            bgTextureGravelBorder = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardLocationBGGravelBorder.tres");
            bgTextureSand = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardLocationBGSand.tres");
            bgTextureSand2 = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardLocationBGSandV2.tres");
            bgTextureDark = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardLocationBGDark.tres");
            bgTextureFogOfWarBorder = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/fogOfWarBorder.tres");
            
            indicator = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/boardLocationIndicator.tres");
        }

        public override void _Process(float delta)
        {

            float targetDarkening;
            // Even Stone tiles darken by 0.3 and even tiles of types other than Sand by 0.2, which
            // gives a checker pattern. Every Sand tile darkens by 0.3; for Sand, isEven only picks
            // the texture in _Draw.
            switch (type)
            {
                case Stone:
                    targetDarkening = isEven ? 0.3f : 0;
                    break;
                case Sand:
                    targetDarkening = 0.3f;
                    break;
                default:
                    targetDarkening = isEven ? 0.2f : 0;
                    break;
            }

            // After frames totalling one second, the remaining gap has shrunk to 0.001 of itself,
            // whatever the frame rate. At 60 fps, 0.001^(1/60) ≈ 0.891, so each frame closes about
            // 10.9% of the gap.
            var smoothing = 1 - Mathf.Pow(0.001f, delta);
            
            var smoothedDarkening = currentDarkening * (1 - smoothing) + targetDarkening * smoothing;
            // Snapping within 0.001 lands the value exactly on the target, so the hash stops
            // changing and redraws stop.
            if (Mathf.Abs(smoothedDarkening - targetDarkening) > 0.001f)
            {
                currentDarkening = smoothedDarkening;
            }
            else
            {
                currentDarkening = targetDarkening;
            }
            
            var targetIsReachableNum = targetIsReachable ? 1f : 0;
            var smoothedIsReachable = currentIsReachable * (1 - smoothing) + targetIsReachableNum * smoothing;
            if (Mathf.Abs(smoothedIsReachable - targetIsReachableNum) > 0.001f)
            {
                currentIsReachable = smoothedIsReachable;
            }
            else
            {
                currentIsReachable = targetIsReachableNum;
            }
            
            // Each neighbour value eases in the same way as the tile's own reachability.
            for (var i = 0; i < 4; i++)
            {
                var targetIsReachableNeighbor = targetReachableNeighbors[i] ? 1f : 0;
                var smoothedIsNeighborReachable = currentReachableNeighbors[i] * (1 - smoothing) + targetIsReachableNeighbor * smoothing;
                if (Mathf.Abs(smoothedIsNeighborReachable - targetIsReachableNeighbor) > 0.001f)
                {
                    currentReachableNeighbors[i] = smoothedIsNeighborReachable;
                }
                else
                {
                    currentReachableNeighbors[i] = targetIsReachableNeighbor;
                }
            }

            // A darkening of 0.3 gives a grey modulate of 0.7 on each channel; alpha stays 1.
            var finalDarkening = 1 - currentDarkening;
            
            finalModulateColor =
                new Color(finalDarkening, finalDarkening, finalDarkening, 1)
                ;

            // Milliseconds since TriggerRedFlash. The flash lasts 1200 ms and fades quadratically:
            // at 600 ms the weight toward red is (600/1200)^2 = 0.25. RangeLerp from 0..1 to 0..1
            // leaves the value unchanged.
            var redFlashDuration = Time.GetTicksMsec() - lastRedFlash;
            if (redFlashDuration < 1200)
            {
                var redFlashAnim = Mathf.RangeLerp(Mathf.Pow((1200 - redFlashDuration) / 1200f, 2), 0, 1, 0, 1);
                finalModulateColor = finalModulateColor.LinearInterpolate(Colors.Red, redFlashAnim);
            }

            // Invariants.Hash is included so a layout change also redraws. The last six values are
            // combined apart because HashCode.Combine takes at most eight arguments.
            var newHash = HashCode.Combine(
                Invariants.Hash,
                type,
                finalModulateColor.r,
                finalModulateColor.g,
                finalModulateColor.b,
                currentDarkening,
                seed,
                HashCode.Combine(currentIsReachable, currentReachableNeighbors[0], currentReachableNeighbors[1], currentReachableNeighbors[2], currentReachableNeighbors[3], showIndicator)
            );
            
            // Update only queues a redraw. Skipping it while the hash is unchanged keeps settled
            // tiles from redrawing every frame.
            if (hash != newHash)
            {
                Update();
                hash = newHash;
            }
        }

        public override void _Draw()
        {
            var s = Invariants.PixelartScale;

            // A fresh generator with the same seed on every draw keeps the Wood splinters in place
            // between redraws; only the Wood case draws from it.
            var random = new MyRandom(seed);
            
            switch (type)
            {
                case Gravel:
                {
                    DrawSetTransform(new Vector2(0 * s, 0 * s), 0, Vector2.One);
                    // The gravel texture is tiled across the whole rect first, then the 5-pixel
                    // border nine-patch is drawn over it.
                    DrawTextureRect(
                        bgTextureGravel,
                        new Rect2(0 * s, 0 * s, RectSize.x, RectSize.y),
                        true,
                        finalModulateColor
                    );

                    this.DrawNinePatch(bgTextureGravelBorder, RectSize.x, RectSize.y, s, 5, 5, 5, 5, false, finalModulateColor);
                    break;
                }
                case Sand:
                {
                    DrawSetTransform(new Vector2(0 * s, 0 * s), 0, Vector2.One);
                    // isEven alternates between the two sand textures, so neighbouring sand tiles
                    // differ.
                    this.DrawNinePatch(isEven ? bgTextureSand : bgTextureSand2, RectSize.x, RectSize.y, s, 16, 16, 16, 16, true, finalModulateColor);
                    break;
                }
                case Dark:
                {
                    DrawSetTransform(new Vector2(0 * s, 0 * s), 0, Vector2.One);
                    this.DrawNinePatch(bgTextureDark, RectSize.x, RectSize.y, s, 16, 16, 16, 16, true, finalModulateColor);
                    break;
                }
                case Stone:
                    DrawSetTransform(new Vector2(0 * s, 0 * s), 0, Vector2.One);
                    this.DrawNinePatch(bgTextureStone, RectSize.x, RectSize.y, s, 24, 24, 24, 24, true, finalModulateColor);
                    break;
                case Cellar:
                {
                    
                    
                    // Inner 16px cells of the Cellar frame after removing 16px borders on both
                    // sides, rounded up; the source region 17,17,14,14 skips the edge pixels.
                    var tilesX = Mathf.CeilToInt((RectSize.x / s - 32) / 16f);
                    // Example: with s = 4 and a rect 200 wide, 200/4 − 32 = 18, and 18/16 rounds
                    // up to 2 tiles. The tiles then run past the inner area, and the edges and
                    // corners drawn afterwards cover the overlap.
                    var tilesY = Mathf.CeilToInt((RectSize.y / s - 32) / 16f);

                
                    
                    DrawSetTransform(new Vector2(0 * s, 0 * s), 0, Vector2.One);
                    for (var i = 0; i < tilesX; i++)
                    {
                        for (var j = 0; j < tilesY; j++)
                        {
                            var x = 16 + i * 16;
                            var y = 16 + j * 16;
                            DrawTextureRectRegion(
                                bgTextureCellar,
                                new Rect2(x * s, y * s, 16 * s, 16 * s),
                                new Rect2(17, 17, 14, 14),
                                finalModulateColor,
                                false,
                                null,
                                true
                            );
                        }
                    }
                    
                    // Top and bottom strips, one per inner column, come from the middle cells of
                    // the source's top and bottom rows. The left and right strips follow, then the
                    // corners.
                    for (var i = 0; i < tilesX; i++)
                    {
                        var x = 16 + i * 16;
                        DrawTextureRectRegion(
                            bgTextureCellar,
                            new Rect2(x * s, 0 * s, 16 * s, 16 * s),
                            new Rect2(16, 0 * 16, 16, 16),
                            finalModulateColor,
                            false,
                            null,
                            true
                        );
                        DrawTextureRectRegion(
                            bgTextureCellar,
                            new Rect2(x * s, RectSize.y - 16 * s, 16 * s, 16 * s),
                            new Rect2(16, 2 * 16, 16, 16),
                            finalModulateColor,
                            false,
                            null,
                            true
                        );
                    }
                    for (var i = 0; i < tilesY; i++)
                    {
                        var y = 16 + i * 16;
                        DrawTextureRectRegion(
                            bgTextureCellar,
                            new Rect2(0 * s, y * s, 16 * s, 16 * s),
                            new Rect2(0 * 16, 16, 16, 16),
                            finalModulateColor,
                            false,
                            null,
                            true
                        );
                        DrawTextureRectRegion(
                            bgTextureCellar,
                            new Rect2(RectSize.x - 16 * s, y * s, 16 * s, 16 * s),
                            new Rect2(2 * 16, 16, 16, 16),
                            finalModulateColor,
                            false,
                            null,
                            true
                        );
                    }
                    
                    // The corners are 17 pixels square and drawn last, so they sit over the ends
                    // of the edge strips.
                    DrawTextureRectRegion(
                        bgTextureCellar,
                        new Rect2(0 * s, 0 * s, 17 * s, 17 * s),
                        new Rect2(0 * 16, 0, 17, 17),
                        finalModulateColor,
                        false,
                        null,
                        true
                    );
                    DrawTextureRectRegion(
                        bgTextureCellar,
                        new Rect2(0 * s, RectSize.y - 17 * s, 17 * s, 17 * s),
                        new Rect2(0 * 16, 31, 17, 17),
                        finalModulateColor,
                        false,
                        null,
                        true
                    );
                    DrawTextureRectRegion(
                        bgTextureCellar,
                        new Rect2(RectSize.x - 17 * s, 0 * s, 17 * s, 17 * s),
                        new Rect2(31, 0 * 16, 17, 17),
                        finalModulateColor,
                        false,
                        null,
                        true
                    );
                    DrawTextureRectRegion(
                        bgTextureCellar,
                        new Rect2(RectSize.x - 17 * s, RectSize.y - 17 * s, 17 * s, 17 * s),
                        new Rect2(31, 31, 17, 17),
                        finalModulateColor,
                        false,
                        null,
                        true
                    );
                    
                    break;
                }
                case Wood:
                {
                    DrawSetTransform(new Vector2(0 * s, 0 * s), 0, Vector2.One);
                    this.DrawNinePatch(bgTextureWood, RectSize.x, RectSize.y, s,  8, 8, 9, 9, false, finalModulateColor);

                    // Counts the 8-pixel plank rows between a 9-pixel top and bottom border,
                    // rounded up. Example: a height of 192 at s = 4 is 48 art pixels; (48 − 18)/8
                    // = 3.75 gives 4 rows, at y 9, 17, 25 and 33.
                    var splinters = Mathf.CeilToInt((RectSize.y / s - 9 - 9) / 8f);
                    
                    var yOffset = 9;
                    for (var i = 0; i < splinters; i++)
                    {
                        // Each row makes four draws in a fixed order: a start x scaled into the
                        // span that keeps 12 art pixels clear of each side, and a width, for each
                        // of two marks. Changing the order or count moves every later mark.
                        var xRandom = 12 + (RectSize.x / s - 24) * random.Range();
                        var xRandom2 = random.Range(3, 12);
                        
                        var xRandomV2 = 12 + (RectSize.x / s - 24) * random.Range();
                        var xRandomV22 = random.Range(3, 12);
                        
                        DrawSetTransform(new Vector2(0 * s, yOffset * s), 0, Vector2.One);
                        this.DrawNinePatch(bgTextureWood, RectSize.x, 8 * s, s, 8, 8, 0, 0, true, new Rect2(0, 9, bgTextureWood.GetSize().x, 8), finalModulateColor);
                        
                        // Both marks sit one pixel above the plank row and come from two different
                        // 4×1 source strips.
                        DrawSetTransform(new Vector2(xRandom * s, (yOffset - 1) * s), 0, Vector2.One);
                        this.DrawNinePatch(bgTextureWood, xRandom2 * s, 1 * s, s, 0, 0, 0, 0, true, new Rect2(4, 8, 4, 1), finalModulateColor);
                        
                        DrawSetTransform(new Vector2(xRandomV2 * s, (yOffset - 1) * s), 0, Vector2.One);
                        this.DrawNinePatch(bgTextureWood, xRandomV22 * s, 1 * s, s, 0, 0, 0, 0, true, new Rect2(5, 4, 4, 1), finalModulateColor);
                        
                        yOffset += 8;
                    }

                    break;
                }
            }
            
            // Stone skips the neighbour fog edges below and gets only the full-tile fog.
            var bg = this.type == Stone;

            // Fog strength by type: 0.7 for Stone, 0.6 for Cellar and Wood, 0.5 for Gravel, and
            // 0.8 for the rest, such as Sand and Dark.
            var fogOfWarBaseAlpha = 0.8f;
            if (this.type == Stone)
            {
                fogOfWarBaseAlpha = 0.7f;
            }
            if (this.type == Cellar)
            {
                fogOfWarBaseAlpha = 0.6f;
            }
            if (this.type == Wood)
            {
                fogOfWarBaseAlpha = 0.6f;
            }
            if (this.type == Gravel)
            {
                fogOfWarBaseAlpha = 0.5f;
            }
            
            DrawSetTransform(new Vector2(0 * s, 0 * s), 0, Vector2.One);
            // Full-tile fog drawn from a 2×2 patch of the fog texture, with alpha (1 −
            // currentIsReachable) × base. That is 0 on a reachable tile and 0.8 on an unreachable
            // Sand tile.
            DrawTextureRectRegion(bgTextureFogOfWarBorder, new Rect2(0, 0, RectSize.x, RectSize.y), new Rect2(7, 7, 2, 2), new Color(1, 1, 1, (1-currentIsReachable) * fogOfWarBaseAlpha), false, null, true);
            if (!bg)
            {
                // Eight alphas that alternate corner and edge; each corner takes the larger of its
                // two neighbours, so it fades when either neighbour is reachable. Alpha is (1 −
                // neighbour) × currentIsReachable × base. A reachable Sand tile next to an
                // unreachable neighbour gets an edge of 0.8. On an unreachable tile the edges fade
                // out, since the full-tile fog already covers it.
                var colors = new[]
                {
                    Mathf.Max(currentReachableNeighbors[3], currentReachableNeighbors[0]),
                    currentReachableNeighbors[0],
                    Mathf.Max(currentReachableNeighbors[0], currentReachableNeighbors[1]),
                    currentReachableNeighbors[1],
                    Mathf.Max(currentReachableNeighbors[1], currentReachableNeighbors[2]),
                    currentReachableNeighbors[2],
                    Mathf.Max(currentReachableNeighbors[2], currentReachableNeighbors[3]),
                    currentReachableNeighbors[3],
                }.Select(invertedAlpha => new Color(1, 1, 1, (1-invertedAlpha) * currentIsReachable * fogOfWarBaseAlpha)).ToArray();

                this.DrawNinePatch(
                    bgTextureFogOfWarBorder,
                    RectSize.x, RectSize.y,
                    s,
                    3, 3, 3, 3,
                    false, null,
                    colors
                );
            }

            if (this.showIndicator)
            {
                // Scales the indicator by PixelartScale and offsets it by half its scaled size, so
                // it is centred in the rect.
                DrawSetTransform(
                    RectSize / 2 
                        - indicator.GetSize() / 2 * s
                    , 0, Vector2.One * s
                );
                DrawTexture(indicator, Vector2.Zero);
            }
        }

        /// <summary>
        /// Tick count of the last TriggerRedFlash call; _Process compares it with the current time
        /// each frame.
        /// </summary>
        private ulong lastRedFlash;
        /// <summary>
        /// Only records the time. The flash appears through _Process, which changes the modulate
        /// and so the hash, which triggers a redraw.
        /// </summary>
        internal void TriggerRedFlash()
        {
            lastRedFlash = Time.GetTicksMsec();
        }
    }
}
