/*
 * Starts the shared app on Android. It first hooks the process-wide handlers for unhandled and
 * unobserved task exceptions, then lets the base activity and Xamarin.Forms set up. It registers
 * the Android implementations the shared code looks up through DependencyService, and only then
 * loads App with a new Unity container.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using BrameVel.Contracts;
using BrameVel.CrestronInterface;
using BrameVel.Droid.LEDIntegration;
using BrameVel.Droid.Services;
using BrameVel.LEDIntegration;
using Unity;
using Xamarin.Forms;

namespace BrameVel.Droid
{
    /// <summary>
    /// The activity the splash starts: it sets Xamarin.Forms going, registers the Android services
    /// the shared code asks DependencyService for, and loads the app.
    /// </summary>
    [Activity(Label = "@string/app_name",
        Icon = "@mipmap/ic_launcher",
        Theme = "@style/MainTheme",
        MainLauncher = false,
        LaunchMode = LaunchMode.SingleTask,
        ScreenOrientation = ScreenOrientation.FullUser,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The handlers are added before base.OnCreate so that failures during the rest of
            // start-up are logged too. The logger's result is discarded, not awaited.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => _ = Logger.LogUnhandledException((Exception)e.ExceptionObject);
            TaskScheduler.UnobservedTaskException += (s, e) => _ = Logger.LogUnhandledException(e.Exception);

            base.OnCreate(savedInstanceState);

            // Forms.Init must run before DependencyService or any other Xamarin.Forms API is used.
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            DependencyService.Register<IDevice, AndroidDevice>();
            DependencyService.Register<ILEDManager, LEDManager>();
            DependencyService.Register<ICrestLEDIntegration, CrestLEDIntegration>();
            DependencyService.Register<IDeviceInfoService, DeviceInfoService>();

            // The container is handed to App empty; nothing is registered in it here.
            var container = new UnityContainer();
            LoadApplication(new App(container));
        }
    }
}
