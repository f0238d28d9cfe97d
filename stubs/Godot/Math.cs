// Stand-in for the Godot 3 engine API, which can't run here: value types and math the game calls.
using System;
using System.Globalization;

namespace Godot
{
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 Zero => new Vector2(0, 0);
        public static Vector2 One => new Vector2(1, 1);
        public float Length() => Mathf.Sqrt(x * x + y * y);
        public float LengthSquared() => x * x + y * y;
        public Vector2 Normalized() { var l = Length(); return l == 0 ? this : new Vector2(x / l, y / l); }
        public float DistanceTo(Vector2 to) => (to - this).Length();
        public float DistanceSquaredTo(Vector2 to) => (to - this).LengthSquared();
        public float Angle() => Mathf.Atan2(y, x);
        public float AngleTo(Vector2 to) => Mathf.Atan2(x * to.y - y * to.x, Dot(to));
        public float Dot(Vector2 with) => x * with.x + y * with.y;
        public Vector2 LinearInterpolate(Vector2 b, float t) => new Vector2(x + (b.x - x) * t, y + (b.y - y) * t);
        public Vector2 LimitLength(float length = 1) { var l = Length(); return l > 0 && length < l ? this / l * length : this; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float s) => new Vector2(a.x * s, a.y * s);
        public static Vector2 operator *(float s, Vector2 a) => new Vector2(a.x * s, a.y * s);
        public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        public static Vector2 operator /(Vector2 a, float s) => new Vector2(a.x / s, a.y / s);
        public static Vector2 operator /(Vector2 a, Vector2 b) => new Vector2(a.x / b.x, a.y / b.y);
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public bool Equals(Vector2 o) => this == o;
        public override bool Equals(object o) => o is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 Zero => new Vector3(0, 0, 0);
        public float Length() => Mathf.Sqrt(x * x + y * y + z * z);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public bool Equals(Vector3 o) => this == o;
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quat : IEquatable<Quat>
    {
        public float x, y, z, w;
        public Quat(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public Quat(Vector3 axis, float angle)
        {
            var d = axis.Length();
            if (d == 0) { x = y = z = w = 0; return; }
            float s = Mathf.Sin(angle * 0.5f) / d;
            x = axis.x * s; y = axis.y * s; z = axis.z * s; w = Mathf.Cos(angle * 0.5f);
        }
        public static Quat Identity => new Quat(0, 0, 0, 1);
        public Vector3 GetEuler()
        {
            // YXZ order, as Godot's Basis.get_euler
            float xx = x * x, yy = y * y, zz = z * z, xy = x * y, xz = x * z, yz = y * z, wx = w * x, wy = w * y, wz = w * z;
            float m12 = 2 * (yz - wx);
            float ex = Mathf.Asin(Mathf.Clamp(-m12, -1, 1));
            float ey, ez;
            if (Math.Abs(m12) < 0.999999f)
            {
                ey = Mathf.Atan2(2 * (xz + wy), 1 - 2 * (xx + yy));
                ez = Mathf.Atan2(2 * (xy + wz), 1 - 2 * (xx + zz));
            }
            else { ey = Mathf.Atan2(-2 * (xz - wy), 1 - 2 * (yy + zz)); ez = 0; }
            return new Vector3(ex, ey, ez);
        }
        public static Quat operator *(Quat a, Quat b) => new Quat(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static bool operator ==(Quat a, Quat b) => a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
        public static bool operator !=(Quat a, Quat b) => !(a == b);
        public bool Equals(Quat o) => this == o;
        public override bool Equals(object o) => o is Quat q && this == q;
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => $"({x}, {y}, {z}, {w})";
    }

    public struct Rect2 : IEquatable<Rect2>
    {
        public Vector2 Position, Size;
        public Rect2(Vector2 position, Vector2 size) { Position = position; Size = size; }
        public Rect2(float x, float y, Vector2 size) : this(new Vector2(x, y), size) { }
        public Rect2(Vector2 position, float w, float h) : this(position, new Vector2(w, h)) { }
        public Rect2(float x, float y, float w, float h) : this(new Vector2(x, y), new Vector2(w, h)) { }
        public bool HasPoint(Vector2 p) => p.x >= Position.x && p.y >= Position.y && p.x < Position.x + Size.x && p.y < Position.y + Size.y;
        public static bool operator ==(Rect2 a, Rect2 b) => a.Position == b.Position && a.Size == b.Size;
        public static bool operator !=(Rect2 a, Rect2 b) => !(a == b);
        public bool Equals(Rect2 o) => this == o;
        public override bool Equals(object o) => o is Rect2 r && this == r;
        public override int GetHashCode() => HashCode.Combine(Position, Size);
        public override string ToString() => $"({Position}, {Size})";
    }

    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(Color c, float a) : this(c.r, c.g, c.b, a) { }
        public Color(string code)
        {
            var s = code.StartsWith("#") ? code.Substring(1) : code;
            if (!System.Text.RegularExpressions.Regex.IsMatch(s, "^[0-9a-fA-F]+$") || (s.Length != 3 && s.Length != 4 && s.Length != 6 && s.Length != 8))
            {
                var f = typeof(Colors).GetProperty(code.Replace("_", "").Replace(" ", ""), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
                if (f == null) throw new ArgumentOutOfRangeException(nameof(code), "Invalid color code: " + code);
                this = (Color)f.GetValue(null);
                return;
            }
            if (s.Length <= 4) { var e = ""; foreach (var ch in s) e += new string(ch, 2); s = e; }
            float H(int i) => int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f;
            // Godot 3 reads 8-digit codes as ARGB
            if (s.Length == 8) { a = H(0); r = H(2); g = H(4); b = H(6); }
            else { r = H(0); g = H(2); b = H(4); a = 1; }
        }
        public Color LinearInterpolate(Color c, float t) => new Color(r + (c.r - r) * t, g + (c.g - g) * t, b + (c.b - b) * t, a + (c.a - a) * t);
        public Color Darkened(float amount) => new Color(r * (1 - amount), g * (1 - amount), b * (1 - amount), a);
        public Color Lightened(float amount) => new Color(r + (1 - r) * amount, g + (1 - g) * amount, b + (1 - b) * amount, a);
        public void ToHsv(out float hue, out float saturation, out float value)
        {
            float max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), d = max - min;
            if (d == 0) hue = 0;
            else if (r == max) hue = (g - b) / d;
            else if (g == max) hue = 2 + (b - r) / d;
            else hue = 4 + (r - g) / d;
            hue /= 6f;
            if (hue < 0) hue += 1;
            saturation = max == 0 ? 0 : d / max;
            value = max;
        }
        public static Color FromHsv(float hue, float saturation, float value, float alpha = 1)
        {
            if (saturation == 0) return new Color(value, value, value, alpha);
            hue = hue * 6 % 6;
            int i = (int)hue;
            float f = hue - i, p = value * (1 - saturation), q = value * (1 - saturation * f), t = value * (1 - saturation * (1 - f));
            switch (i)
            {
                case 0: return new Color(value, t, p, alpha);
                case 1: return new Color(q, value, p, alpha);
                case 2: return new Color(p, value, t, alpha);
                case 3: return new Color(p, q, value, alpha);
                case 4: return new Color(t, p, value, alpha);
                default: return new Color(value, p, q, alpha);
            }
        }
        public static Color operator *(Color c, Color d) => new Color(c.r * d.r, c.g * d.g, c.b * d.b, c.a * d.a);
        public static bool operator ==(Color a, Color b) => a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        public static bool operator !=(Color a, Color b) => !(a == b);
        public bool Equals(Color o) => this == o;
        public override bool Equals(object o) => o is Color c && this == c;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => $"{r},{g},{b},{a}";
    }

    /// <summary>
    /// Only these five names exist here, so a name passed to Color(string) resolves only to one of
    /// them, while Godot's Colors class defines many more named colors.
    /// </summary>
    public static class Colors
    {
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(1, 1, 1);
        public static Color Red => new Color(1, 0, 0);
        public static Color Cyan => new Color(0, 1, 1);
        public static Color Gray => new Color(0.75f, 0.75f, 0.75f);
    }

    public static class Mathf
    {
        public const float Pi = (float)Math.PI;
        public const float Tau = (float)(Math.PI * 2);
        public static float Abs(float s) => Math.Abs(s);
        public static int Abs(int s) => Math.Abs(s);
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Sin(float s) => (float)Math.Sin(s);
        public static float Cos(float s) => (float)Math.Cos(s);
        public static float Asin(float s) => (float)Math.Asin(s);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Sqrt(float s) => (float)Math.Sqrt(s);
        public static float Pow(float x, float y) => (float)Math.Pow(x, y);
        public static float Log(float s) => (float)Math.Log(s);
        public static float Floor(float s) => (float)Math.Floor(s);
        public static float Round(float s) => (float)Math.Round(s, MidpointRounding.AwayFromZero);
        public static int FloorToInt(float s) => (int)Math.Floor(s);
        public static int CeilToInt(float s) => (int)Math.Ceiling(s);
        public static int RoundToInt(float s) => (int)Math.Round(s, MidpointRounding.AwayFromZero);
        public static int Sign(float s) => s > 0 ? 1 : s < 0 ? -1 : 0;
        public static int Sign(int s) => Math.Sign(s);
        public static float Rad2Deg(float rad) => rad * (180 / Pi);
        public static float Lerp(float from, float to, float weight) => from + (to - from) * weight;
        public static float RangeLerp(float value, float istart, float istop, float ostart, float ostop) => Lerp(ostart, ostop, (value - istart) / (istop - istart));
        public static float LerpAngle(float from, float to, float weight)
        {
            float diff = (to - from) % Tau;
            return from + (2 * diff % Tau - diff) * weight;
        }
    }
}
