using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrameVel.Controls;
using BrameVel.Utilities;
using BrameVel.Models;
using BrameVel.ViewModels;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;

using CommonServiceLocator;
using BrameVel.Contracts;
using Version = System.Version;

namespace BrameVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Resolved from the service locator in the constructor and also set as BindingContext, so
        /// the XAML bindings and this code-behind share one HomeViewModel.
        /// </summary>
        private HomeViewModel viewModel;
        private bool IsActive = false;
        private readonly IDevice _device;
        /// <summary>
        /// isNointernetCheck is set when the refresh timer first finds the device offline and
        /// cleared when it finds it online, so DisplayMessage runs once per offline stretch but on
        /// every online tick.
        /// </summary>
        public bool isNointernetCheck, isPopupDisplayed = false;
        private int registeredAtSecond;

        /// <summary>
        /// Session timer replaced on each admin tap; it calls viewModel.EnableAutoLogOff after
        /// SessionTimeOutMinute minutes.
        /// </summary>
        ExtendedTimer enableAutoLogoff;
        /// <summary>
        /// Stays null until the first minute boundary after BindResource loads bookings, and for
        /// good when the resource is marked inactive, so OnAppearing and OnDisappearing skip the
        /// timers until then.
        /// </summary>
        ExtendedTimer refreshFrequencyTimer;
        /// <summary>
        /// Created at the end of BindResource; every 15 minutes it reloads settings, roles,
        /// resource detail and booking status.
        /// </summary>
        ExtendedTimer refreshSettingsTimer;

        public Home()
        {
            // Must run first, because every following line uses elements named in the XAML.
            InitializeComponent();
            // Both lists get a template here; the device model check below decides which one is
            // visible.
            lstBookings.ItemTemplate = CreateMeetingItemTemplate();
            // The factory builds a new CompactMeetingItemTemplate for each item and hands it this
            // page through parentValues.
            lstCompactBookings.ItemTemplate = new DataTemplate(() => new CompactMeetingItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate());

            // Used by the booking refresh timer to test the internet connection.
            _device = DependencyService.Get<IDevice>();


            // A blank model string falls to the else branch and keeps the full-size booking list.
            string deviceModel = DeviceInfo.Model;
            // Layout values for the device model matching NeatPadString. This model uses
            // lstCompactBookings instead of lstBookings.
            if(!string.IsNullOrWhiteSpace(deviceModel) && deviceModel.Equals(Shared.Instance.NeatPadString))
            {
                FirstSectionStack.Padding = new Thickness(20, 10, 20, 0);
                btnAdmin.HeightRequest = 30;
                btnAdmin.WidthRequest = 30;
                btnRoomInfo.HeightRequest = 30;
                btnRoomInfo.WidthRequest = 30;
                btnLogoff.HeightRequest = 30;
                btnLogoff.WidthRequest = 30;

                btnSmartBook.HeightRequest = 40;

                SecondSectionGrid.Padding = new Thickness(20, 5, 20, 0);
                meetingscrollStack.Spacing = 10;

                logo.HeightRequest = 45;
                logo.WidthRequest = 45;
                logoboxview.IsVisible = false;
                resourceStack.Margin = new Thickness(0, 0, 0, 0);
                currentBookingFrame.Padding = new Thickness(15, 8, 15, 8);
                lblTitle.FontSize = 30;
                meetingBarCode.HeightRequest = 80;
                meetingBarCode.WidthRequest = 80;
                startTimeValue.FontSize = 25;
                hifineValue.FontSize = 25;
                endTimeValue.FontSize = 25;
                lblHost.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                btnExtend.HeightRequest = 40;
                btnCurrentBooking.HeightRequest = 40;

                ResourceFrame.Padding = new Thickness(15, 8, 15, 8);
                lblStatusMessage.FontSize = 50;
                txtRoomStatusMessage.FontSize = 30;

                // These sizes replace the 80-unit meetingBarCode size set above, so 68 is the size
                // that applies.
                barCode.HeightRequest = 68;
                barCode.WidthRequest = 68;
                meetingBarCode.HeightRequest = 68;
                meetingBarCode.WidthRequest = 68;
                SubStatusValue.FontSize = 30;
                frameBoxview.IsVisible = false;
                meetinsublayoutstack.Margin = new Thickness(50, 10, 0, 0);
                lblupcomingmeetings.FontSize = 22;
                txtMeetingMessage.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                lstBookings.IsVisible = false;
                lstCompactBookings.IsVisible = true;
                // These values override the 40-unit heights set earlier for btnSmartBook,
                // btnExtend and btnCurrentBooking, so 45 is the height that applies on this model.
                btnSmartBook.HeightRequest = 45;
                btnSmartBook.WidthRequest = 180;
                btnSmartBook.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                btnExtend.HeightRequest = 45;
                btnExtend.WidthRequest = 150;
                btnExtend.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                btnCurrentBooking.HeightRequest = 45;
                btnCurrentBooking.WidthRequest = 150;
                btnCurrentBooking.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            }
            else
            {
                lstBookings.IsVisible = true;
                lstCompactBookings.IsVisible = false;
            }

            // Each header icon takes taps through its own recognizer, and the handler is wrapped
            // in a SingleClick whose Click method is what gets attached.
            var adminTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            adminTap.Tapped += new SingleClick((s, e) => Admin_Clicked(s, e)).Click;
            btnAdmin.GestureRecognizers.Add(adminTap);

            var lblInfo = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            lblInfo.Tapped += new SingleClick((s, e) => RoomInfo_Clicked(s, e)).Click;
            btnRoomInfo.GestureRecognizers.Add(lblInfo);

            var logOffTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            logOffTap.Tapped += new SingleClick((s, e) => Logout_Clicked(s, e)).Click;
            btnLogoff.GestureRecognizers.Add(logOffTap);

            // Resolved before BindResource runs, because BindResource calls into it.
            viewModel = ServiceLocator.Current.GetInstance<HomeViewModel>();

            // Without a stored resource id the header buttons are not enabled here, and no data
            // load or timer starts.
            if (!string.IsNullOrWhiteSpace(Shared.Instance.ResourceId))
            {
                btnAdmin.IsEnabled = true;
                btnRoomInfo.IsEnabled = true;
                btnLogoff.IsEnabled = true;
                // BindResource is started but not awaited, so the constructor goes on to set
                // BindingContext while its network calls are still pending.
                BindResource();
            }

            BindingContext = viewModel;

            //QR Code Launch; the page is the subscriber, so the message centre holds it weakly
            MessagingCenter.Subscribe<string, string>(this, "UpdateValues",
            (sender, args) =>
            {
                if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                {
                    var webAppVersion = new Version(Shared.Instance.WebAppVersion);
                    var panelSupported = new Version("8.3.0.0");
                    if (webAppVersion >= panelSupported)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The content of args is not read beyond this test: empty hides all
                            // six elements, and any other value re-applies the stored settings.
                            if (!string.IsNullOrEmpty(args))
                            { 
                                ShowQRCodesAndButtons();
                            }
                            else
                            {
                                barCode.IsVisible = false;
                                meetingBarCode.IsVisible = false;
                                QRCodePlacement.IsVisible = false;
                                meetingQRCodePlacement.IsVisible = false;
                                btnExtend.IsVisible = false;
                                btnCurrentBooking.IsVisible = false;
                            }
                        });

                    }
                }
                else
                {
                    // Unlike the branch above, these assignments are not dispatched through
                    // BeginInvokeOnMainThread.
                    barCode.IsVisible = false;
                    meetingBarCode.IsVisible = false;
                    QRCodePlacement.IsVisible = false;
                    meetingQRCodePlacement.IsVisible = false;
                    btnExtend.IsVisible = false;
                    btnCurrentBooking.IsVisible = false;
                }
            }, null);

        }

        /// <summary>
        /// As an async void override, nothing awaits it; if any step throws, the catch clears the
        /// busy and refreshing flags and every later step is skipped, including the timer restart
        /// and the language sizing.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                IsActive = true;
                // Every later step waits for this booking status call to finish.
                await viewModel.GetBookingItemStatus();

                //(Prefferences) Smartbooking 
                if (Preferences.ContainsKey("Smartbooking") && !string.IsNullOrEmpty(Preferences.Get("Smartbooking", "")))
                {
                    // A stored non-empty value overrides the view model: only "true" in any letter
                    // case shows the button. Without a stored value, a visible state is saved as
                    // "true", but a hidden state is never saved.
                    viewModel.IsSmartBookingVisible = Preferences.Get("Smartbooking", "").ToLower() == "true";
                }
                else if(viewModel.IsSmartBookingVisible)
                {
                    Preferences.Set("Smartbooking", "true");
                }

                //QR code Approval
                if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                {
                    // This uses the same gate as the UpdateValues handler, but here a lower
                    // version hides only the codes and their placement views, leaving btnExtend
                    // and btnCurrentBooking unchanged; a string Version cannot parse throws into
                    // the catch below.
                    var webAppVersion = new Version(Shared.Instance.WebAppVersion);
                    var panelSupported = new Version("8.3.0.0");
                    if (webAppVersion >= panelSupported)
                    {
                        ShowQRCodesAndButtons();
                    }
                    else
                    {
                        barCode.IsVisible = false;
                        meetingBarCode.IsVisible = false;
                        QRCodePlacement.IsVisible = false;
                        meetingQRCodePlacement.IsVisible = false;
                    }
                }
                else
                {
                    barCode.IsVisible = false;
                    meetingBarCode.IsVisible = false;
                    QRCodePlacement.IsVisible = false;
                    meetingQRCodePlacement.IsVisible = false;
                }

                // Bookings load only once a resource is present; BindResource fills
                // Shared.Instance.Resource when it was missing.
                if (Shared.Instance.Resource != null)
                {
                    await RefreshBookings();
                }


                // Stopping and starting again restarts both timers when the page returns; this is
                // skipped before BindResource has created both timers, or when no resource id is
                // stored.
                if (refreshFrequencyTimer != null && refreshSettingsTimer != null && !string.IsNullOrWhiteSpace(Shared.Instance.ResourceId))
                {
                    refreshSettingsTimer.Stop();
                    refreshSettingsTimer.Start();
                    refreshFrequencyTimer.Stop();
                    refreshFrequencyTimer.Start();
                }
                //to change the heightrequest dynamically based on language
                if (Preferences.ContainsKey("PreferedLanguage") && Preferences.Get("PreferedLanguage", "default_value") != null && Preferences.Get("PreferedLanguage", "default_value") != string.Empty)

                {

                    // Only fr-CA gets the taller 60-unit smart-book button and any other stored
                    // language gets 50; with no stored language the height is left as it is.
                    if (Preferences.Get("PreferedLanguage", "default_value").Equals("fr-CA"))

                    {

                        btnSmartBook.HeightRequest = 60;

                    }
                    else

                    {

                        btnSmartBook.HeightRequest = 50;

                    }

                }
            }
            catch (Exception)
            {
                viewModel.IsRefreshing = false;
                viewModel.IsBusy = false;
            }

        }

        /// <summary>
        /// Reads three groups of flags from Application.Current.Properties and sets view
        /// properties, which is why the UpdateValues path dispatches it to the main thread while
        /// OnAppearing calls it directly.
        /// </summary>
        private void ShowQRCodesAndButtons()
        {
            //to pass scanCodeValue
            if (Application.Current.Properties.ContainsKey("ScanCodeValue")
              && !string.IsNullOrEmpty(Application.Current.Properties["ScanCodeValue"].ToString()))
            {
                // ScanCodeValue is non-empty here, so it wins over
                // Shared.Instance.Resource.ScanCode; the codes show only when PanelDisplayQRcode
                // reads "true" in any letter case.
                if (Application.Current.Properties.ContainsKey("PanelDisplayQRcode")
                 && !string.IsNullOrEmpty(Application.Current.Properties["PanelDisplayQRcode"].ToString()))
                {
                    if (Application.Current.Properties["PanelDisplayQRcode"].ToString().ToLower().Equals("true"))
                    {
                        barCode.IsVisible = true;
                        barCode.BarcodeValue = Application.Current.Properties["ScanCodeValue"].ToString();
                        meetingBarCode.IsVisible = true;
                        meetingBarCode.BarcodeValue = Application.Current.Properties["ScanCodeValue"].ToString();
                    }
                    else
                    {
                        barCode.IsVisible = false;
                        meetingBarCode.IsVisible = false;

                    }
                }
                else
                {
                    barCode.IsVisible = false;
                    meetingBarCode.IsVisible = false;
                }

            }
            //to pass scancode value
            else if (Shared.Instance.Resource != null && !string.IsNullOrWhiteSpace(Shared.Instance.Resource.ScanCode))
            {
                // Same display rule as above, with the resource's ScanCode as the shown value.
                if (Application.Current.Properties.ContainsKey("PanelDisplayQRcode")
                && !string.IsNullOrEmpty(Application.Current.Properties["PanelDisplayQRcode"].ToString()))
                {
                    if (Application.Current.Properties["PanelDisplayQRcode"].ToString().ToLower().Equals("true"))
                    {
                        barCode.IsVisible = true;
                        barCode.BarcodeValue = Shared.Instance.Resource.ScanCode;
                        meetingBarCode.IsVisible = true;
                        meetingBarCode.BarcodeValue = Shared.Instance.Resource.ScanCode;
                    }
                    else
                    {
                        barCode.IsVisible = false;
                        meetingBarCode.IsVisible = false;
                    }
                }
                else
                {
                    barCode.IsVisible = false;
                    meetingBarCode.IsVisible = false;
                }

            }
            else
            {
                // With no code value from either source, both codes are hidden whatever
                // PanelDisplayQRcode says.
                barCode.IsVisible = false;
                meetingBarCode.IsVisible = false;
            }

            if (Application.Current.Properties.ContainsKey("PanelQRcodePlacement")
                && !string.IsNullOrEmpty(Application.Current.Properties["PanelQRcodePlacement"].ToString()))
            {
                // Unlike the other flags, this compares the stored object with "Main Body"
                // exactly, so any other letter case hides both placement views.
                if (Application.Current.Properties["PanelQRcodePlacement"].Equals("Main Body"))
                {
                    QRCodePlacement.IsVisible = true;
                    meetingQRCodePlacement.IsVisible = true;
                }
                else
                {
                    QRCodePlacement.IsVisible = false;
                    meetingQRCodePlacement.IsVisible = false;
                }
            }
            else
            {
                QRCodePlacement.IsVisible = false;
                meetingQRCodePlacement.IsVisible = false;
            }
            //QR Code Launch 
            if (Application.Current.Properties.ContainsKey("PanelShowCheckInCheckOutExtendButtons")
                && !string.IsNullOrEmpty(Application.Current.Properties["PanelShowCheckInCheckOutExtendButtons"].ToString()))
            {
                // Both booking buttons share this one flag; a missing, empty or non-"true" value
                // hides them.
                if (Application.Current.Properties["PanelShowCheckInCheckOutExtendButtons"].ToString().ToLower().Equals("true"))
                {
                    btnExtend.IsVisible = true;
                    btnCurrentBooking.IsVisible = true;
                }
                else
                {
                    btnExtend.IsVisible = false;
                    btnCurrentBooking.IsVisible = false;
                }
            }
            else
            {
                btnExtend.IsVisible = false;
                btnCurrentBooking.IsVisible = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The timers are stopped only when both exist; enableAutoLogoff is not touched here.
            if (refreshFrequencyTimer != null && refreshSettingsTimer != null)
            {
                refreshSettingsTimer.Stop();
                refreshFrequencyTimer.Stop();
            }

            IsActive = false;
        }

        private async Task BindResource()
        {
            // The web app version is held in memory only, so a restarted panel reads it again
            // before the settings, colours and QR code that depend on it.
            await viewModel.GetWebAppVersion(Shared.Instance.ApiUrl);
            // The logo is refreshed after the settings load, and again after the resource detail
            // load.
            await viewModel.GetAppSettings();
            logo.Refresh();
            if (Shared.Instance.Resource == null)
            {
                await viewModel.GetResourceDetail();
                logo.Refresh();
            }

            // Cleared before the reload, so it stays null when no DefaultUserId is stored.
            Shared.Instance.DefaultUser = null;

            if (!string.IsNullOrWhiteSpace(Shared.Instance.DefaultUserId))
            {
                await viewModel.GetUserDetail(Shared.Instance.DefaultUserId);
            }

            await viewModel.GetUserRoles();

            // The booking refresh timer is created unless the resource is known to be inactive, so
            // a resource that failed to load is still refreshed. The settings timer below is
            // created either way.
            if (viewModel.Resource?.IsActive != false)
            {
                await RefreshBookings();

                // Seconds left in the current minute: at second 42 this is 18, so the booking
                // timer is created at the next minute boundary, and at second 0 it waits a full 60
                // seconds.
                System.TimeSpan delayToNextMinute = new System.TimeSpan(0, 0, 60 - DateTime.Now.Second);

                //extended timer with concept of BeginInvokeOnMainThread
                Xamarin.Forms.Device.StartTimer(
                delayToNextMinute,
               () =>
               {
                   // Hours and minutes are 0, so RefreshFrequencySeconds alone sets the interval;
                   // for example 90 gives one minute thirty.
                   refreshFrequencyTimer = new ExtendedTimer(new System.TimeSpan(0, 0, Shared.Instance.RefreshFrequencySeconds),
                  () =>
                  {
                      // The server status check is started and not awaited, so the tick does not
                      // wait for it and its result is not used here.
                      Task.Run(async () =>
                      {
                          return await viewModel.CheckServerStatus(Shared.Instance.ApiUrl);
                      });

                      logo.Refresh();

                      // For ticks that are online, offline, offline, online, DisplayMessage runs
                      // on the first, second and fourth: isNointernetCheck lets only the first
                      // offline tick through.
                      if (_device.IsInternetConnected())
                      {
                          isNointernetCheck = false;
                          DisplayMessage();
                          try
                          {
                              //device online; RefreshBookings sets the view once the bookings are in
                              Task.Run(RefreshBookings);
                          }
                          catch (Exception)
                          {
                              viewModel.IsBusy = false;
                              viewModel.IsRefreshing = false;
                          }

                      }
                      else if (!isNointernetCheck)
                      {
                          //device offLine
                          isNointernetCheck = true;
                          DisplayMessage();
                      }
                  }, true);

                   // Stop then Start begins the repeating booking refresh.
                   refreshFrequencyTimer.Stop();
                   refreshFrequencyTimer.Start();
                   // Returning false makes Device.StartTimer run this callback once, so only one
                   // refreshFrequencyTimer is created per BindResource call.
                   return false;
               });




            }

            // Created whether or not the resource is active, with a fixed 15-minute interval.
            refreshSettingsTimer = new ExtendedTimer(new System.TimeSpan(0, 15, 0),
                           () =>
                           {
                               // The four reloads are started without being awaited, so they may
                               // overlap and the tick returns at once.
                               viewModel.GetAppSettingsRefresh().ConfigureAwait(false);
                               viewModel.GetUserRoles().ConfigureAwait(false);
                               viewModel.GetResourceDetail().ConfigureAwait(false);
                               viewModel.GetBookingItemStatus().ConfigureAwait(false);
                           }, true);

            refreshSettingsTimer.Stop();
            refreshSettingsTimer.Start();
        }

        private async Task RefreshBookings()
        {
            // SetView runs only after the fetch completes, so the empty-meetings message matches
            // the new list; callers are OnAppearing, BindResource and the refresh timer, the last
            // through Task.Run.
            await viewModel.GetResourceBookings();
            SetView();
        }

        private void SetView()
        {
            //Mapping the View 
            Device.BeginInvokeOnMainThread(() =>
            {

                // Dispatched to the main thread because RefreshBookings can run on a background
                // task; the message shows when Shared.Instance.Bookings is null or the view
                // model's list is empty.
                if (Shared.Instance.Bookings == null || viewModel.Bookings.Count == 0)
                {
                    txtMeetingMessage.Text = MessageConstants.Resource_NoMeetings;
                    txtMeetingMessage.IsVisible = true;              
                }
                else
                {
                    txtMeetingMessage.IsVisible = false;                   
                }
                // Each refresh scrolls the meeting list back to the top without animation; the
                // returned task is not awaited.
                meetingScroll.ScrollToAsync(0, 0, false);
            });

        }


        async void Admin_Clicked(object sender, EventArgs e)
        {
            // The previous session timer is stopped before a new one replaces it, so repeated taps
            // leave only one running; the TimeSpan arguments are days, hours, minutes and seconds,
            // so a SessionTimeOutMinute of 5 gives five minutes.
            enableAutoLogoff?.Stop();
            enableAutoLogoff = new ExtendedTimer(new System.TimeSpan(0, 0, Shared.Instance.SessionTimeOutMinute, 0), viewModel.EnableAutoLogOff, false);
            enableAutoLogoff.Start();

            // Login comes first when nobody is signed in, when the signed-in user is the default
            // user, or when the user is not an admin; only a signed-in admin other than the
            // default user goes straight to Settings.
            if (Shared.Instance.User == null || Shared.Instance.User.AppUserId == Shared.Instance.DefaultUserId || !Shared.Instance.User.IsAdmin)
            {
                await Navigation.PushAsync(new Login(Enums.PageEnum.Settings, "", Enums.CallerAction.None));
            }
            else
            {
                await Navigation.PushAsync(new Settings());
            }

        }

        void RoomInfo_Clicked(object sender, EventArgs e)
        {
            // PushAsync is not awaited, so the handler returns before the navigation finishes.
            Navigation.PushAsync(new ResourceDetails());
        }

    }
}
