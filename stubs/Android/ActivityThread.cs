// Stands in for Android's activity thread: it runs the app's activities.
using System;
using Android.App;

namespace StandIn
{
    /// <summary>
    /// The system side of the activities: the one on screen and the lifecycle
    /// calls the system makes (each on the main thread, as the caller ensures).
    /// </summary>
    public static class ActivityThread
    {
        /// <summary>
        /// The activity on screen, or null before the first start and after it finishes.
        /// </summary>
        public static Activity Current { get; private set; }

        /// <summary>
        /// The app goes to the background (the screen sleeps, or another app comes up).
        /// </summary>
        public static void Pause()
        {
            Current.PerformPause();
        }

        /// <summary>
        /// The app comes back to the foreground.
        /// </summary>
        public static void Resume()
        {
            Current.PerformResume();
        }

        internal static void Launch(Type type)
        {
            var activity = (Activity)Activator.CreateInstance(type);
            Current?.PerformPause();
            Current = activity;
            activity.PerformCreate(null);
            activity.PerformResume();
        }

        internal static void Finish(Activity activity)
        {
            if (Current == activity)
            {
                activity.PerformPause();
                Current = null;
            }
        }
    }
}
