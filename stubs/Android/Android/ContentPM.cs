// Stands in for Android's package manager and activity options (Android.Content.PM).
using System;
using StandIn;

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        SingleTask = 2,
    }

    public enum ScreenOrientation
    {
        FullUser = 13,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    /// <summary>
    /// Answers about installed packages; the app's version comes from the device profile.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        internal PackageManager()
        {
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            return new PackageInfo { VersionName = DeviceProfile.Current.VersionName, VersionCode = DeviceProfile.Current.VersionCode };
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }

        public int VersionCode { get; set; }
    }
}
