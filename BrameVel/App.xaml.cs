/*
 * Starts the app by setting up the language service, theme and Android window behaviour, then
 * picks an LED integration type from the device maker and stores it on the shared singleton. It
 * also registers the API helper with Unity and points the common service locator at that
 * container, before choosing the first page: home when saved connection settings exist, otherwise
 * Settings. OnSleep and the finalizer read the stored LED type to switch the lights off through
 * the matching platform service.
 */
using System;
using BrameVel.Contracts;
using BrameVel.Services;
using BrameVel.Themes;
using BrameVel.Utilities;
using BrameVel.Views;
using Unity;
using Unity.ServiceLocation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific.AppCompat;
using Application = Xamarin.Forms.Application;
using Device = Xamarin.Forms.Device;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Essentials = Xamarin.Essentials;

namespace BrameVel
{
    public partial class App : Application
    {
        /// <summary>
        /// Set only by the Unity constructor; being static, each new App built that way replaces
        /// it.
        /// </summary>
        public static ILanguage LanguageService { get; private set; }

        /// <summary>
        /// Does no setup at all (no InitializeComponent, MainPage, locator or LED type), so
        /// LanguageService stays null unless the other constructor has run.
        /// </summary>
        public App()
        {

        }

        public App(UnityContainer unityContainer)
        {
            InitializeComponent();

            LanguageService = new LanguageService();
            ThemeManager.ChangeTheme("Default");
            Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
            Application.Current.On<Android>().SendDisappearingEventOnPause(true).SendAppearingEventOnResume(true).ShouldPreserveKeyboardOnResume(true);
            // Must run before OnSleep or the finalizer can act, since both branch on the
            // LEDIntegrationType stored here.
            SetLEDIntegration();

            unityContainer.RegisterType<IApiHelper, ApiHelper>();

            // Tell CommonServiceLocator to use Unity for resolving ServiceLocator.Current.GetInstance() calls:
            UnityServiceLocator locator = new UnityServiceLocator(unityContainer);
            // The lambda hands back the same locator on every call, so all lookups share this one
            // container.
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => locator);

            // Exposes the shared singleton to XAML under the key SharedInstance.
            Application.Current.Resources.Add("SharedInstance", Models.Shared.Instance);

            // Both keys must exist and be non-empty as strings; for example a saved
            // UniqueResourceId with an empty ApiBaseUrl still leads to the Settings page.
            if (Properties.ContainsKey("UniqueResourceId") && Properties.ContainsKey("ApiBaseUrl") &&
                !string.IsNullOrEmpty(Convert.ToString(Properties["UniqueResourceId"])) &&
                !string.IsNullOrEmpty(Convert.ToString(Properties["ApiBaseUrl"])))
            {
                PageHelper.RedirectToHome();
            }
            else
            {
                // Marks a first run, when no usable connection settings were found.
                Models.Shared.Instance.IsFirstLoad = true;
                MainPage = new NavigationPage(new Settings());
            }
        }

        private void SetLEDIntegration()
        {
            // Lower-casing makes the match case-insensitive, e.g. "Crestron Electronics" contains
            // "crestron"; any maker matching neither name falls through to ProDVX.
            string manufacturer = Essentials.DeviceInfo.Manufacturer.ToLowerInvariant();

            // Set integration type base on brand
            if (manufacturer.Contains("crestron"))
            {
                Models.Shared.Instance.LEDIntegrationType = Models.LEDIntegrationType.Crestron;
            }
            else if (manufacturer.Contains("iadea"))
            {
                Models.Shared.Instance.LEDIntegrationType = Models.LEDIntegrationType.IAdea;
            }
            else
            {
                Models.Shared.Instance.LEDIntegrationType = Models.LEDIntegrationType.ProDVX;
            }
        }

        protected override void OnSleep()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                if (Models.Shared.Instance.LEDIntegrationType == Models.LEDIntegrationType.Crestron)
                {
                    // Crestron devices use their own platform interface rather than the shared LED
                    // manager.
                    DependencyService.Get<CrestronInterface.ICrestLEDIntegration>().InitCrestonSignal(-1);
                }
                else if (Models.Shared.Instance.LEDIntegrationType == Models.LEDIntegrationType.IAdea)
                {
                    DependencyService.Get<LEDIntegration.ILEDManager>().AllOff();
                }
                else
                {
                    // Default is ProDVX, include as else comment for readability
                    DependencyService.Get<LEDIntegration.ILEDManager>().AllOff();
                }
            }
            base.OnSleep();
        }

        /// <summary>
        /// Repeats the OnSleep switch-off, but as a finalizer it runs on the garbage collector's
        /// schedule, not at a known point.
        /// </summary>
        ~App()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                if (Models.Shared.Instance.LEDIntegrationType == Models.LEDIntegrationType.Crestron)
                {
                    DependencyService.Get<CrestronInterface.ICrestLEDIntegration>().InitCrestonSignal(-1);
                }
                else if (Models.Shared.Instance.LEDIntegrationType == Models.LEDIntegrationType.IAdea)
                {
                    DependencyService.Get<LEDIntegration.ILEDManager>().AllOff();
                }
                else
                {
                    // Default is ProDVX, include as else comment for readability
                    DependencyService.Get<LEDIntegration.ILEDManager>().AllOff();
                }
            }
        }
    }
}
