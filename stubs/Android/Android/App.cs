// Stands in for Android's activities, dialogs and activity manager (Android.App).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using StandIn;

namespace Android.App
{
    /// <summary>
    /// A screen of the app. The stand-in system (StandIn.ActivityThread) creates it and runs its lifecycle on the main thread.
    /// </summary>
    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        /// <summary>
        /// Back with nothing else to go back to: the activity finishes.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            ActivityThread.Finish(this);
        }

        /// <summary>
        /// Pins the app to the screen (kiosk mode).
        /// </summary>
        public void StartLockTask()
        {
            ((ActivityManager)GetSystemService(ActivityService)).LockTaskModeState = LockTaskMode.Locked;
        }

        public void StopLockTask()
        {
            ((ActivityManager)GetSystemService(ActivityService)).LockTaskModeState = LockTaskMode.None;
        }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();
    }

    /// <summary>
    /// An activity's entry in the app's manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool Exported { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
    }

    /// <summary>
    /// The running app.
    /// </summary>
    public class Application : Context
    {
        /// <summary>
        /// The app's own context, there before any activity.
        /// </summary>
        public static Context Context { get; } = new Application();
    }

    public enum LockTaskMode
    {
        None = 0,
        Locked = 1,
    }

    /// <summary>
    /// The system's activity manager; it keeps whether the app is in lock task (kiosk) mode.
    /// </summary>
    public class ActivityManager : Java.Lang.Object
    {
        internal ActivityManager()
        {
        }

        public bool IsInLockTaskMode => LockTaskModeState != LockTaskMode.None;

        public LockTaskMode LockTaskModeState { get; internal set; }
    }

    /// <summary>
    /// A window over the current activity. No page here opens one (only the renderers of the
    /// picker controls, which no page shows), so the stand-in screen does not show it.
    /// </summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context)
        {
        }

        public virtual void Show()
        {
        }
    }

    /// <summary>
    /// A dialog with a title, optional single-choice rows and buttons (-1 positive, -2 negative).
    /// </summary>
    public class AlertDialog : Dialog
    {
        private readonly Dictionary<int, IDialogInterfaceOnClickListener> listeners = new Dictionary<int, IDialogInterfaceOnClickListener>();

        protected AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// The listeners given to buttons, by button id.
        /// </summary>
        public IReadOnlyDictionary<int, IDialogInterfaceOnClickListener> Listeners => listeners;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
        }

        public void SetButton(int whichButton, string text, IDialogInterfaceOnClickListener listener)
        {
            listeners[whichButton] = listener;
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title) => this;

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) => this;

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => this;

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => this;

            public AlertDialog Create()
            {
                return dialog;
            }
        }
    }

    /// <summary>
    /// A dialog picking an hour and minute; as the listener of its positive button, it sets the time.
    /// </summary>
    public class TimePickerDialog : AlertDialog, IDialogInterfaceOnClickListener
    {
        private readonly EventHandler<TimeSetEventArgs> callBack;
        private readonly int hourOfDay;
        private readonly int minute;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            this.callBack = callBack;
            this.hourOfDay = hourOfDay;
            this.minute = minute;
        }

        public void OnClick(IDialogInterface dialog, int which)
        {
            if (which == -1)
            {
                callBack(this, new TimeSetEventArgs(hourOfDay, minute));
            }
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }

            public int Minute { get; }
        }
    }
}

namespace Android.App.AppSearch
{
    /// <summary>
    /// The system's search index (its namespace is imported, nothing in it is called).
    /// </summary>
    public class AppSearchManager : Java.Lang.Object
    {
    }
}
