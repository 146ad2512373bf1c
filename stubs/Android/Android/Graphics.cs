// Stands in for Android's colours, typefaces and drawables (Android.Graphics, Android.Graphics.Drawables).
using Android.Content.Res;

namespace Android.Graphics
{
    /// <summary>
    /// A colour as one ARGB number.
    /// </summary>
    public struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            argb = a << 24 | r << 16 | g << 8 | b;
        }

        public static Color Black => new Color(0, 0, 0, 255);
        public static Color Gray => new Color(128, 128, 128, 255);
        public static Color Transparent => new Color(0);
        public static Color White => new Color(255, 255, 255, 255);

        public static implicit operator int(Color color) => color.argb;
    }

    /// <summary>
    /// A font, named by the asset it was made from.
    /// </summary>
    public class Typeface : Java.Lang.Object
    {
        private Typeface(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            return new Typeface(path);
        }
    }

    [System.Flags]
    public enum PaintFlags
    {
        UnderlineText = 8,
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    /// <summary>
    /// A plain fill, as View.SetBackgroundColor sets it.
    /// </summary>
    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    /// <summary>
    /// A shape with a fill, a stroke and rounded corners; it keeps what is set on it.
    /// </summary>
    public class GradientDrawable : Drawable
    {
        public ShapeType Shape { get; private set; }

        public int Color { get; private set; }

        public int StrokeWidth { get; private set; }

        public Color StrokeColor { get; private set; }

        public float CornerRadius { get; private set; }

        public void SetShape(ShapeType shape)
        {
            Shape = shape;
        }

        public void SetColor(int argb)
        {
            Color = argb;
        }

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetCornerRadius(float radius)
        {
            CornerRadius = radius;
        }
    }

    public enum ShapeType
    {
        Rectangle = 0,
    }
}
