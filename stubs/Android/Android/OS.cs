// Stands in for Android's OS classes (Android.OS): saved state and the build's SDK level.
using StandIn;

namespace Android.OS
{
    /// <summary>
    /// Saved state handed to an activity; a freshly started activity gets none.
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
    }

    /// <summary>
    /// Android API levels.
    /// </summary>
    public enum BuildVersionCodes
    {
        M = 23
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)DeviceProfile.Current.SdkLevel;
        }
    }
}
