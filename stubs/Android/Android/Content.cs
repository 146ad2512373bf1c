// Stands in for Android's contexts and intents (Android.Content, Android.Content.Res).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using StandIn;

namespace Android.Content
{
    /// <summary>
    /// The app's access to the system: its services, package, settings, assets, and starting activities.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string ConnectivityService = "connectivity";
        public const string WindowService = "window";

        private static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>
        {
            { ActivityService, new ActivityManager() },
            { ConnectivityService, new Net.ConnectivityManager() },
            { WindowService, new Views.WindowManager() },
        };

        public AssetManager Assets { get; } = new AssetManager();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public PackageManager PackageManager { get; } = new PackageManager();

        public string PackageName => DeviceProfile.Current.PackageName;

        /// <summary>
        /// The system service of that name, or null if there is none.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            return services.TryGetValue(name, out var service) ? service : null;
        }

        /// <summary>
        /// Creates the intent's activity and runs its OnCreate and OnResume on the calling (main) thread.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            ActivityThread.Launch(intent.Component);
        }
    }

    /// <summary>
    /// Which activity to start, and how.
    /// </summary>
    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        internal Type Component { get; }

        public Intent AddFlags(ActivityFlags flags)
        {
            return this;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        BroughtToFront = 0x400000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    /// <summary>
    /// Access to the system's content providers, such as its settings.
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
    }

    /// <summary>
    /// A dialog, as its listeners are given it.
    /// </summary>
    public interface IDialogInterface : Runtime.IJavaObject
    {
    }

    /// <summary>
    /// What a dialog's button calls when clicked, with the button (-1 positive, -2 negative).
    /// </summary>
    public interface IDialogInterfaceOnClickListener : Runtime.IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public class DialogClickEventArgs : EventArgs
    {
        /// <summary>
        /// The row clicked, or the button (-1 positive, -2 negative).
        /// </summary>
        public int Which { get; }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's bundled assets (its fonts).
    /// </summary>
    public class AssetManager : Java.Lang.Object
    {
    }
}
