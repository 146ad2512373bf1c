/*
 * Answers orientation and physical screen size queries from shared code through the
 * IDeviceOrientation contract, and the assembly attribute registers it with the Xamarin.Forms
 * dependency service. Both methods fetch the window manager from the application context on every
 * call and read the default display, so no state is kept between calls.
 */
using System;
using BrameVel;
using BrameVel.Contracts;
using BrameVel.Droid;
using Android.Views;
using Android.App;
using Android.Util;
using Android.Runtime;
using Android.Content.PM;

[assembly: Xamarin.Forms.Dependency(typeof(DeviceOrientationImplementation))]
namespace BrameVel.Droid
{
    public class DeviceOrientationImplementation : IDeviceOrientation
    {
        public static void Init()
        {
        }
        public DeviceOrientationImplementation()
        {
        }
        public DeviceOrientations GetOrientation()
        {
            var displayOrientation = Android.App.Application.Context.GetSystemService(Android.Content.Context.WindowService)
                            .JavaCast<IWindowManager>().DefaultDisplay.Rotation;
            // Only the 90 and 270 rotations count as landscape; 0 and 180 are reported as
            // portrait, measured from the display's natural orientation.
            if (displayOrientation == SurfaceOrientation.Rotation90 || displayOrientation == SurfaceOrientation.Rotation270)
                return DeviceOrientations.Landscape;
            return DeviceOrientations.Portrait;
        }
        public double GetDeviceScreeSize()
        {
            var windowManager = Android.App.Application.Context.GetSystemService(Android.Content.Context.WindowService).JavaCast<IWindowManager>();
            var outMetrics = new DisplayMetrics();
            windowManager.DefaultDisplay.GetMetrics(outMetrics);
            // Pixels divided by dots per inch gives inches per side, and the diagonal follows by
            // Pythagoras: 1080 px at 420 dpi and 1920 px at 420 dpi give about 2.57 and 4.57
            // inches, a diagonal near 5.25.
            var widthPow = Math.Pow(outMetrics.WidthPixels / outMetrics.Xdpi, 2);
            var heightPow = Math.Pow(outMetrics.HeightPixels / outMetrics.Ydpi, 2);
            return Math.Sqrt(widthPow + heightPow);
        }
    }
}
