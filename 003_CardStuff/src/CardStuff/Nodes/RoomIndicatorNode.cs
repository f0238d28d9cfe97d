/*
 * Draws a one-row dungeon map in art pixels scaled by Invariants.PixelartScale: a square per room,
 * a hallway or lock icon after each room, and a stairs square at the end, with the current room
 * highlighted. When text has been set, a centred translated string is drawn in its place. _Ready
 * loads textures and fonts, and Init, SetText and SetCurrentRoom only store state. _Process
 * watches a hash of the current room, the text and Invariants.Hash; on a change it resizes the
 * control and requests a redraw over two frames, and _Draw does the painting.
 */
using System;
using System.Linq;
using Base.Board;
using Base.Utils;
using CardStuff.Service;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Nodes
{
    public class RoomIndicatorNode : Control
    {
        AtlasTexture roomActiveTexture;
        RoomSize[] roomSizes = Array.Empty<RoomSize>();
        GameType gameType;
        bool firstLockUnlockedHack;
        bool hasBoss;
        /// <summary>
        /// Art-pixel width of the slot after each room; height is 21 art pixels and the stairs
        /// square is 11.
        /// </summary>
        int hallwayWidth = 9;
        int height = 7 + 2 * 7;
        int stairsWidth = 11;
        AtlasTexture roomClearedTexture;
        AtlasTexture roomUnclearedTexture;
        AtlasTexture wingedLockBacktrackTexture;
        AtlasTexture stairsTexture;
        AtlasTexture lockedTexture;
        AtlasTexture wingedLockTexture;
        AtlasTexture bossLockTexture;
        AtlasTexture hallwayTexture;
        AtlasTexture emptyHallwayTexture;
        BitmapFont? font;
        DynamicFont fontSmall;

        public override void _Ready()
        {
            roomActiveTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/singleRoomIndicatorActive.tres");
            roomClearedTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/singleRoomIndicatorCleared.tres");
            roomUnclearedTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/singleRoomIndicatorUncleared.tres");
            stairsTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/singleStairsIndicator.tres");
            wingedLockBacktrackTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/singleLockBacktrackIndicator.tres");
            lockedTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/singleLockIndicator.tres");
            wingedLockTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/singleWingedLockIndicator.tres");
            bossLockTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/singleBossLockIndicator.tres");
            hallwayTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/singleHallwayIndicator.tres");
            emptyHallwayTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/singleEmptyHallwayIndicator.tres");
            // Uses the autoloader's font when it is not null and loads the resource otherwise.
            font = BitmapFontReplacerAutoloader.alagard32New ?? ResourceLoader.Load<BitmapFont>("res://assets/BitmapFonts/alagard32.tres");
            fontSmall = ResourceLoader.Load<DynamicFont>("res://assets/DynamicFonts/level_name.tres");
        }

        /// <summary>
        /// Stores the room list and mode that _Draw reads; an index at or past the last room counts
        /// as being on the stairs.
        /// </summary>
        public void Init(RoomSize[] roomsSizes, GameType gameType, bool hasBoss, bool firstLockUnlockedHack = false)
        {
            this.roomSizes = roomsSizes;
            this.gameType = gameType;
            this.firstLockUnlockedHack = firstLockUnlockedHack;
            this.hasBoss = hasBoss;
        }
        
        string? text;
        bool smallText;

        public void SetText(string text, bool smallText = false)
        {
            this.text = text;
            this.smallText = smallText;
        }

        int currentRoom;

        public void SetCurrentRoom(int currentRoom)
        {
            this.currentRoom = currentRoom;
        }

        private int hash;
        private int uiUpdate;

        public override void _Process(float delta)
        {
            // Any change to the current room, the text or Invariants.Hash sets uiUpdate to 2, so
            // the resize and Update run on the next two frames.
            var newHash = HashCode.Combine(Invariants.Hash, currentRoom, text);
            if (hash != newHash)
            {
                uiUpdate = 2;
                hash = newHash;
            }
            if (uiUpdate > 0)
            {
                if (text != null)
                {
                    string text1 = TranslationServer.Translate(text);
                    
                    var f = this.smallText ? fontSmall : (Font) font;
                    // In text mode the width follows the translated string and the height stays 21
                    // art pixels.
                    var a = new Vector2(f.GetStringSize(text1).x, Invariants.PixelartScale * height);
                    this.RectMinSize = a;
                    this.RectSize = a;
                }
                else
                {
                    // For rooms [Small, Medium, Large], 7+9+11 room pixels + 11 stairs + 3×9
                    // hallway pixels = 65 art pixels, times the scale.
                    var a = new Vector2((roomSizes.Select(s => RoomSizeIntPixel(s)).Sum() + stairsWidth + roomSizes.Length * hallwayWidth) * Invariants.PixelartScale, Invariants.PixelartScale * height);
                    this.RectMinSize = a;
                    this.RectSize = a;
                }
                this.Update();
                uiUpdate--;
            }
        }

        public override void _Draw()
        {
            var pixelartScale = Invariants.PixelartScale;
            
            if (text != null)
            {
                string text1 = TranslationServer.Translate(text);
                    
                var font = this.smallText ? fontSmall : (Godot.Font) this.font;
                // Centres the string horizontally; vertically its baseline sits at half the
                // height.
                Vector2 pos = this.RectSize / 2f - font.GetStringSize(text1) / 2f * new Vector2(1f, 0);
                DrawSetTransform(pos, 0f, Vector2.One);
                DrawString(font, Vector2.Zero, text1, new Color(0.917647f, 0.87451f, 0.776471f));
                return;
            }
            
            // A current index past the last room means the player is on the stairs, and the last
            // room is then drawn active.
            var currentIsStairs = currentRoom >= roomSizes.Length;
            var posCounter = 0;
            for (var index = 0; index < roomSizes.Length; index++)
            {
                var roomSize = roomSizes[index];

                var pixel = RoomSizeIntPixel(roomSize);

                AtlasTexture texture;
                // With 3 rooms and currentRoom 1, room 0 is cleared, room 1 active and room 2
                // uncleared; with currentRoom 3, rooms 0 and 1 are cleared and room 2 is active.
                if (index == currentRoom || (index == roomSizes.Length - 1 && currentIsStairs))
                {
                    texture = this.roomActiveTexture;
                }
                else if (index < currentRoom)
                {
                    texture = this.roomClearedTexture;
                }
                else
                {
                    texture = this.roomUnclearedTexture;
                }
                    
                // Centres the room vertically using integer division: a Small room gives 21/2 -
                // 7/2 = 10 - 3 = 7 art pixels down.
                DrawSetTransform(new Vector2(posCounter * Invariants.PixelartScale, (height / 2 - pixel / 2) * Invariants.PixelartScale), 0f, Vector2.One);
                // Drawn as a nine-patch with 3-pixel margins, so each room size keeps crisp
                // borders.
                this.DrawNinePatch(texture, pixel * pixelartScale, pixel * pixelartScale, pixelartScale, 3, 3, 3, 3);
                    
                posCounter += pixel;

                // Inside the loop every room, the last one too, is followed by a hallway slot
                // before the stairs.
                if (index < roomSizes.Length)
                {
                    int lockShiftX = 0;
                    AtlasTexture lockTexture;
                    // In a dungeon run, the last slot shows a boss lock when a boss exists and a
                    // winged lock otherwise (its backtrack variant once on the stairs), nudged 5
                    // art pixels left. Other modes show locks everywhere, except an empty first
                    // hallway under firstLockUnlockedHack.
                    if (gameType == GameType.DungeonRun)
                    {
                        if (hasBoss && index >= roomSizes.Length - 1)
                        {
                            lockTexture = this.bossLockTexture;
                            lockShiftX = -5;
                        }
                        else if (index >= roomSizes.Length - 1)
                        {
                            if (currentIsStairs)
                            {
                                lockTexture = this.wingedLockBacktrackTexture;
                            }
                            else
                            {
                                lockTexture = this.wingedLockTexture;
                            }
                            lockShiftX = -5;
                        }
                        else
                        {
                            lockTexture = this.hallwayTexture;
                        }
                    }
                    else
                    {
                        if (firstLockUnlockedHack && index == 0)
                        {
                            lockTexture = this.emptyHallwayTexture;
                        }
                        else
                        {
                            lockTexture = this.lockedTexture;
                        }
                    }

                    Color? modulate = default;
                    // Passed hallways get a half-transparent green tint, except the final slot.
                    if (index < currentRoom && index < roomSizes.Length - 1)
                    {
                        modulate = new Color(0, 1, 0, 0.5f);
                    }

                    // The icon sits at the top of the strip, scaled by the transform rather than
                    // stretched as a nine-patch.
                    DrawSetTransform(new Vector2((posCounter + lockShiftX) * Invariants.PixelartScale, 0), 0f, new Vector2(pixelartScale, pixelartScale));
                    DrawTexture(lockTexture, Vector2.Zero, modulate);
                    posCounter += hallwayWidth;
                }
            }
            
            // The stairs square follows the last slot, centred vertically: 10 - 5 = 5 art pixels
            // down.
            DrawSetTransform(new Vector2(posCounter * Invariants.PixelartScale, (height / 2 - stairsWidth / 2) * Invariants.PixelartScale), 0f, Vector2.One);
            this.DrawNinePatch(this.stairsTexture, stairsWidth * pixelartScale, stairsWidth * pixelartScale, pixelartScale, 3, 3, 3, 3);
        }

        /// <summary>
        /// Width in art pixels per room size; any other value falls back to 11, the same as Large.
        /// </summary>
        int RoomSizeIntPixel(RoomSize roomSize)
        {
            switch (roomSize)
            {
                case RoomSize.Small:
                    return 7;
                case RoomSize.Medium:
                    return 9;
                case RoomSize.Large:
                    return 11;
                default:
                    return 11;
            }
        }
    }
}
