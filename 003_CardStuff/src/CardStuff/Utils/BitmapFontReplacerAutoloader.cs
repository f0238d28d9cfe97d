/*
 * Replaces three bitmap fonts at runtime with copies whose glyphs point into a packed texture
 * atlas. When ready, it builds each copy from the original font's metrics and glyph data and
 * stores the copies in static fields. It then listens for every node added to the scene tree. Any
 * Label whose font was loaded from one of the original paths gets the matching copy as a font
 * override. The copies are disposed when this node leaves the tree.
 */
using Godot;

namespace CardStuff.Utils
{
    public class BitmapFontReplacerAutoloader : Node
    {
        public static BitmapFont expressionPro16New;
        public static BitmapFont alagard32New;
        public static BitmapFont alagard16New;
        
        public override void _Ready()
        {
            expressionPro16New = CloneIntoTA("expressionPro16", "tres", new Vector2(0, 0));
            alagard32New = CloneIntoTA("alagard32", "tres", new Vector2(0, 0));
            alagard16New = CloneIntoTA("alagard16", "tres", new Vector2(0, 0));

            // The signal is connected only after all three copies exist, so the handler never sees
            // an unset static field.
            this.GetTree().Connect("node_added", this, nameof(OnNodeAdded));
        }

        /// <summary>
        /// Copies the height (or overrideHeight when it is positive), the ascent and the fallback,
        /// then re-adds every glyph against the single atlas texture as texture index 0. Each
        /// glyph's source rectangle is shifted by the atlas region's position. For example, a glyph
        /// at (4, 0) with a region at (128, 64) maps to (132, 64), and its size and advance stay
        /// the same.
        /// </summary>
        private BitmapFont CloneIntoTA(string name, string fileSuffix, Vector2 alignOffset, int overrideHeight = -1)
        {
            BitmapFont baseFont = ResourceLoader.Load<BitmapFont>($"res://assets/BitmapFonts/{name}.{fileSuffix}");
            BitmapFont fontCopy = new BitmapFont();
            fontCopy.Height = baseFont.Height;
            if (overrideHeight > 0)
            {
                fontCopy.Height = overrideHeight;
            }
            fontCopy.Ascent = baseFont.Ascent;
            fontCopy.Fallback = baseFont.Fallback;
            
            AtlasTexture t = ResourceLoader.Load<AtlasTexture>($"res://assets/TexturePacker/pa.sprites/bitmapfonts/{name}_atlas.tres");
            fontCopy.AddTexture(t);
            
            foreach (int charInt in baseFont.Chars)
            {
                float charAdvance = baseFont.GetCharSize(charInt).x;
                Rect2 srcRect = baseFont.GetCharTxUvRect(charInt);
                // ReSharper disable once PossibleLossOfFraction
                Vector2 offset = new Vector2(baseFont.GetCharTxOffset(charInt).x, baseFont.Ascent + baseFont.GetCharTxOffset(charInt).y) + alignOffset;
                Rect2 newTaRect = new Rect2(srcRect.Position + t.Region.Position, srcRect.Size);
                
                fontCopy.AddChar(charInt, 0, newTaRect, offset, charAdvance);
            }
            
            return fontCopy;
        }
        
        public override void _ExitTree()
        {
            expressionPro16New.Dispose();
            alagard32New.Dispose();
            alagard16New.Dispose();
        }

        /// <summary>
        /// Only Labels are checked, and only when their current font is a BitmapFont loaded from
        /// one of the three original paths. Labels using any other font are left as they are.
        /// </summary>
        protected void OnNodeAdded(Node n)
        {
            if (n is Label l)
            {
                if (l.GetFont("font") is BitmapFont f)
                {
                    if (f.ResourcePath == "res://assets/BitmapFonts/expressionPro16.tres")
                    {
                        l.AddFontOverride("font", expressionPro16New);
                    } else if (f.ResourcePath == "res://assets/BitmapFonts/alagard32.tres")
                    {
                        l.AddFontOverride("font", alagard32New);
                    } else if (f.ResourcePath == "res://assets/BitmapFonts/alagard16.tres")
                    {
                        l.AddFontOverride("font", alagard16New);
                    }
                }
            }
        }
    }
}
