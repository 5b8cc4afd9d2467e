// Stand-in for Android.Graphics, Android.Animation and Android.Util as the app uses them.
using System;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        public Color(int argb) => _argb = argb;
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) => _argb = (a << 24) | (r << 16) | (g << 8) | b;

        public static Color Black => new Color(0, 0, 0);
        public static Color Red => new Color(255, 0, 0);
        public static Color Transparent => new Color(0);

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public int ToArgb() => _argb;

        /// <summary>
        /// Only hex text is read: a seven-character string gets full alpha added, and longer text
        /// keeps the alpha it carries. Color names that Android accepts, such as red, fail to
        /// convert here and throw.
        /// </summary>
        public static int ParseColor(string colorString) => (int)(Convert.ToUInt32(colorString.TrimStart('#'), 16) | (colorString.Length == 7 ? 0xFF000000 : 0));

        public static implicit operator int(Color color) => color._argb;

        public override string ToString() => $"#{R:x2}{G:x2}{B:x2}";
    }

    public enum TypefaceStyle
    {
        Normal,
        Bold,
        Italic
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();

        /// <summary>
        /// Fails like Android when the font file is not among the app's assets.
        /// </summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            using (mgr.Open(path))
                return new Typeface();
        }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left { get; set; }
        public int Right { get; set; }

        public int Width() => Right - Left;
    }

    public class Canvas : Java.Lang.Object
    {
    }

    /// <summary>
    /// Measures text as ten pixels a character.
    /// </summary>
    public class Paint : Java.Lang.Object
    {
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            bounds.Left = 0;
            bounds.Right = (end - start) * 10;
        }
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// A drawable resource, known by its name; nothing is drawn.
    /// </summary>
    public class Drawable : Java.Lang.Object
    {
        public Drawable(string name) => Name = name;
        public string Name { get; }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    /// <summary>
    /// Only imported by the app.
    /// </summary>
    public static class ShapesNamespace { }
}

namespace Android.Animation
{
    public class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener
        {
            void OnAnimationStart(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationCancel(Animator animation);
            void OnAnimationRepeat(Animator animation);
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
    }

    public static class Log
    {
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);

        /// <summary>
        /// Always returns 0; Android returns the number of bytes written.
        /// </summary>
        private static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine($"{level}/{tag}: {msg}");
            return 0;
        }
    }
}
