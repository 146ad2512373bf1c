// Stands in for Android's views and window manager (Android.Views).
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using StandIn;

namespace Android.Views
{
    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    /// <summary>
    /// The device's screen, as the device profile gives it.
    /// </summary>
    public class Display : Java.Lang.Object
    {
        internal Display()
        {
        }

        public SurfaceOrientation Rotation => (SurfaceOrientation)DeviceProfile.Current.Rotation;

        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var profile = DeviceProfile.Current;
            outMetrics.WidthPixels = (int)profile.DisplayWidth;
            outMetrics.HeightPixels = (int)profile.DisplayHeight;
            outMetrics.Xdpi = outMetrics.Ydpi = (float)(profile.Density * 160);
        }
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3,
    }

    /// <summary>
    /// A native view; it keeps what is set on it.
    /// </summary>
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public event EventHandler Click;

        public Context Context { get; }

        public Drawable Background { get; set; }

        public void SetBackground(Drawable background)
        {
            Background = background;
        }

        public void SetBackgroundDrawable(Drawable background)
        {
            Background = background;
        }

        public void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
        }

        /// <summary>
        /// A tap on the view: its Click handlers run.
        /// </summary>
        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }
    }
}
