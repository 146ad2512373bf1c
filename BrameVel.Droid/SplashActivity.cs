/*
 * Launcher activity with the splash theme: each time it resumes, it waits about 1.5 seconds on a
 * background task and then starts MainActivity in a fresh task. NoHistory keeps it out of the back
 * stack once the main activity takes over.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.App;
using System.Threading.Tasks;
using Android.Content.PM;


namespace BrameVel.Droid
{
    [Activity(Label = "@string/app_name",
        Icon = "@mipmap/ic_launcher",
        Theme = "@style/Theme.splash",
        MainLauncher = true,
        NoHistory = true,
        Exported = true,
        LaunchMode = LaunchMode.SingleTask,
        ScreenOrientation = ScreenOrientation.FullUser
    )]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The delay runs on a thread-pool task, so the UI thread stays free while the splash
            // is showing.
            Task startupWork = new Task(() =>
            {
                Task.Delay(1500).Wait();  // SIMULATION OF SOME KIND OF WORK THAT TAKES TIME!
            });
            // The continuation is scheduled on the UI synchronization context captured here, so
            // StartActivity runs on the UI thread.
            startupWork.ContinueWith((task) =>
            {
                Intent intent = new Intent(Android.App.Application.Context, typeof(MainActivity));

                intent.AddFlags(ActivityFlags.BroughtToFront);
                intent.AddFlags(ActivityFlags.NewTask);
                // NewTask together with ClearTask empties the task before MainActivity starts, so
                // pressing back does not return to older screens.
                intent.AddFlags(ActivityFlags.ClearTask);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
                
            }, TaskScheduler.FromCurrentSynchronizationContext());
            // The task is created without starting, so nothing runs until Start is called after
            // the continuation is attached.
            startupWork.Start();
        }
    }
}
