// Stand-in for the Godot 3 engine API, which can't run here: resources. Art, fonts, sounds and shaders load as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Godot
{
    public class Resource : Reference
    {
        public string ResourcePath { get; set; } = "";
        /// <summary>
        /// Ignores subresources and returns a shallow member copy; Godot also duplicates nested
        /// resources when that flag is true.
        /// </summary>
        public Resource Duplicate(bool subresources = false) => (Resource)MemberwiseClone();
    }

    public class Texture : Resource
    {
        internal Vector2 size = new Vector2(16, 16);
        public virtual int GetWidth() => (int)GetSize().x;
        public virtual int GetHeight() => (int)GetSize().y;
        public virtual Vector2 GetSize() => size;
        /// <summary>
        /// Gives a blank image of the texture's size, without the pixels Godot would return.
        /// </summary>
        public virtual Image GetData() => Image.Blank(GetSize());
    }

    public class StreamTexture : Texture { }
    public class ViewportTexture : Texture { }

    public class AtlasTexture : Texture
    {
        public Rect2 Region { get; set; } = new Rect2(0, 0, 16, 16);
        public override Vector2 GetSize() => Region.Size;
    }

    public class Image : Resource
    {
        public enum Format { Rgba8 = 5 }
        Vector2 size;
        internal static Image Blank(Vector2 size) => new Image { size = size };
        public void Create(int width, int height, bool useMipmaps, Format format) => size = new Vector2(width, height);
        public Vector2 GetSize() => size;
        /// <summary>
        /// Convert, FlipY and both blits do nothing here, unlike Godot, so the picture SavePng
        /// writes never shows their work.
        /// </summary>
        public void Convert(Format format) { }
        public void FlipY() { }
        public void BlitRect(Image src, Rect2 srcRect, Vector2 dst) { }
        public void BlitRectMask(Image src, Image mask, Rect2 srcRect, Vector2 dst) { }
        public Error SavePng(string path)
        {
            try { System.IO.File.WriteAllBytes(ProjectSettings.GlobalizePath(path), Png((int)size.x, (int)size.y)); return Error.Ok; }
            catch (IOException) { return Error.FileCantWrite; }
            catch (UnauthorizedAccessException) { return Error.FileNoPermission; }
        }

        // A valid, fully transparent PNG of the image's size.
        static byte[] Png(int w, int h)
        {
            var raw = new byte[(w * 4 + 1) * h];
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            void Chunk(string type, byte[] data)
            {
                var b = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                o.Write(BE((uint)data.Length));
                o.Write(b);
                uint c = 0xFFFFFFFF;
                foreach (var x in b) { c ^= x; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320 & (uint)-(int)(c & 1)); }
                o.Write(BE(~c));
            }
            Chunk("IHDR", BE((uint)w).Concat(BE((uint)h)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk("IDAT", z.ToArray());
            Chunk("IEND", new byte[0]);
            return o.ToArray();
        }
        static byte[] BE(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
    }

    public abstract class Font : Resource
    {
        public abstract float GetHeight();
        public virtual float GetAscent() => GetHeight() * 0.8f;
        /// <summary>
        /// Godot measures glyphs from the font; here each is half the height wide, and ascent is
        /// 0.8 of the height.
        /// </summary>
        public virtual Vector2 GetCharSize(int character, int next = 0) => new Vector2(GetHeight() / 2, GetHeight());
        public Vector2 GetStringSize(string text) => new Vector2((text ?? "").Length * GetCharSize(' ').x, GetHeight());
        public Rect2 GetCharTxUvRect(int character, int next = 0, bool outline = false) => new Rect2(Vector2.Zero, GetCharSize(character));
        public Vector2 GetCharTxOffset(int character, int next = 0, bool outline = false) => Vector2.Zero;
    }

    public class DynamicFontData : Resource
    {
        public string FontPath { get; set; } = "";
    }

    public class DynamicFont : Font
    {
        public int Size { get; set; } = 16;
        public int OutlineSize { get; set; }
        public DynamicFontData FontData { get; set; }
        public override float GetHeight() => Size;
    }

    public class BitmapFont : Font
    {
        readonly Dictionary<int, (int texture, Rect2 rect, Vector2 align, float advance)> chars = new Dictionary<int, (int, Rect2, Vector2, float)>();
        readonly List<Texture> textures = new List<Texture>();
        public float Height { get; set; } = 16;
        public float Ascent { get; set; } = 13;
        public BitmapFont Fallback { get; set; }
        public int[] Chars => chars.Keys.ToArray();
        public override float GetHeight() => Height;
        public override float GetAscent() => Ascent;
        /// <summary>
        /// A missing character with no fallback gets a size of half the height by the height here,
        /// where Godot returns a zero size and takes the glyph height from its rectangle.
        /// </summary>
        public override Vector2 GetCharSize(int character, int next = 0) =>
            chars.TryGetValue(character, out var c) ? new Vector2(c.advance < 0 ? c.rect.Size.x : c.advance, Height) : Fallback?.GetCharSize(character, next) ?? new Vector2(Height / 2, Height);
        public void AddTexture(Texture texture) => textures.Add(texture);
        public void AddChar(int character, int texture, Rect2 rect, Vector2? align = null, float advance = -1) => chars[character] = (texture, rect, align ?? Vector2.Zero, advance);
    }

    public class Material : Resource { }

    public class ShaderMaterial : Material
    {
        /// <summary>
        /// Ignores the value; Godot sets the shader uniform.
        /// </summary>
        public void SetShaderParam(string param, object value) { }
    }

    public class PackedScene : Resource
    {
        /// <summary>
        /// Godot instances the saved node tree; this stub makes only a root node, with no children.
        /// </summary>
        public Node Instance() => Make(typeof(Node));

        public T Instance<T>() where T : class => (T)(object)Make(typeof(T));

        // The scene's root is an object of the script class the host's scene table maps this path to.
        Node Make(Type wanted)
        {
            var type = SceneTree.SceneTable.TryGetValue(ResourcePath, out var t) && wanted.IsAssignableFrom(t) ? t : wanted;
            var n = (Node)Activator.CreateInstance(type == typeof(CanvasItem) ? typeof(Control) : type);
            n.Filename = ResourcePath;
            return n;
        }
    }

    public class AudioStream : Resource { }

    public class SpriteFrames : Resource
    {
        /// <summary>
        /// Returns a new blank texture for any animation and index.
        /// </summary>
        public Texture GetFrame(string anim, int idx) => new Texture();
        public void SetAnimationSpeed(string anim, float speed) { }
    }

    public class Curve2D : Resource
    {
        readonly List<Vector2> points = new List<Vector2>();
        public int GetPointCount() => points.Count;
        public Vector2 GetPointPosition(int idx) => points[idx];
        public Vector2[] GetBakedPoints() => points.ToArray();
        public float GetClosestOffset(Vector2 toPoint)
        {
            float best = float.MaxValue, at = 0, bestAt = 0;
            for (int i = 1; i < points.Count; i++)
            {
                Vector2 a = points[i - 1], d = points[i] - a;
                var len = d.Length();
                var t = len == 0 ? 0 : Mathf.Clamp((toPoint - a).Dot(d) / (len * len), 0, 1);
                var dist = (a + d * t).DistanceTo(toPoint);
                if (dist < best) { best = dist; bestAt = at + t * len; }
                at += len;
            }
            return bestAt;
        }
    }

    public class AudioEffect : Resource { }
    public class AudioEffectHighShelfFilter : AudioEffect
    {
        public float CutoffHz { get; set; } = 2000;
    }

    public class Script : Resource { }
    public class NativeScript : Script { public Object New(params object[] args) => new Object(); }

    public static class ResourceLoader
    {
        static readonly Dictionary<string, Resource> cache = new Dictionary<string, Resource>();

        public static bool Exists(string path, string typeHint = "") => path != null && path.StartsWith("res://");

        public static Resource Load(string path, string typeHint = "", bool noCache = false) => Load<Resource>(path, typeHint, noCache);

        public static T Load<T>(string path, string typeHint = null, bool noCache = false) where T : class
        {
            if (!noCache && cache.TryGetValue(path, out var c) && c is T ct) return ct;
            var type = typeof(T);
            if (type.IsAbstract || type == typeof(Resource) || type == typeof(Texture)) type = Guess(path, type);
            var r = (Resource)Activator.CreateInstance(type);
            r.ResourcePath = path;
            if (r is DynamicFont df) df.FontData = new DynamicFontData { FontPath = path };
            cache[path] = r;
            return r as T;
        }

        static Type Guess(string path, Type wanted)
        {
            var ext = Path.GetExtension(path).ToLowerInvariant();
            Type t = ext switch
            {
                ".tscn" or ".scn" => typeof(PackedScene),
                ".png" or ".jpg" or ".jpeg" or ".webp" or ".svg" => typeof(StreamTexture),
                ".mp3" or ".ogg" or ".wav" => typeof(AudioStream),
                ".gdns" => typeof(NativeScript),
                ".ttf" or ".otf" => typeof(DynamicFontData),
                ".fnt" => typeof(BitmapFont),
                _ => path.Contains("DynamicFonts") ? typeof(DynamicFont)
                    : path.Contains("BitmapFonts") ? typeof(BitmapFont)
                    : path.Contains("Shaders") ? typeof(ShaderMaterial)
                    : path.Contains("SpriteFrames") ? typeof(SpriteFrames)
                    : path.Contains("TexturePacker") || wanted == typeof(Texture) ? typeof(AtlasTexture)
                    : typeof(Resource)
            };
            return wanted.IsAssignableFrom(t) ? t : wanted.IsAbstract ? typeof(AtlasTexture) : wanted;
        }
    }
}
