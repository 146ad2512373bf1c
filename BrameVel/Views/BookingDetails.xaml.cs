/*
 * Shows one booking and offers the actions that the current user and the booking's status allow.
 * The booking-id constructor runs the parameterless one first, which loads the XAML and compacts
 * the layout on one device model. It then wires the buttons, fills the BookingViewModel that
 * becomes the binding context, and creates a timer that polls server status. OnAppearing restarts
 * that timer, loads the booking, and on the main thread decides access, host rights and which
 * button layouts to show; OnDisappearing stops the timer. Checkout re-checks the server, refuses
 * dependent bookings and on success replaces this page with a confirmation page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonServiceLocator;
using BrameVel.Contracts;
using BrameVel.Models;
using BrameVel.ViewModels;
using System.Timers;
using System.Linq;
using static BrameVel.Utilities.Enums;
using BrameVel.Utilities;
using Xamarin.Essentials;
using Version = System.Version;

namespace BrameVel.Views
{
    /// <summary>
    /// Booking details.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingDetails : ContentPage
    {
        /// <summary>
        /// The booking view model.
        /// </summary>
        private BookingViewModel bookingViewModel;

        /// <summary>
        /// The check server status timer.
        /// </summary>
        private ExtendedTimer checkServerStatusTimer;

        /// <summary>
        /// The booking item identifier.
        /// </summary>
        private string bookingItemId;

        /// <summary>
        /// The booking identifier.
        /// </summary>
        private string bookingId;

        /// <summary>
        /// The device.
        /// </summary>
        private IDeviceOrientation device;

        /// <summary>
        /// The time converter.
        /// </summary>
        private DeviceTimeConverter timeConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="BookingDetails"/> class.
        /// </summary>
        public BookingDetails()
        {
            // Must run before any control field is used, since the named XAML elements below are
            // only set once the component is loaded.
            InitializeComponent();
            string model = DeviceInfo.Model;
            // Only when the device model string equals the shared model name are padding, icon
            // sizes and fonts reduced to the smaller values below; on every other device the XAML
            // values stay as they are.
            if (!string.IsNullOrWhiteSpace(model) && model.Equals(Shared.Instance.NeatPadString))
            {
                FirstSectionStack.Padding = new Thickness(10.0, 5.0, 10.0, 5.0);
                btnhome.HeightRequest = 30.0;
                btnhome.WidthRequest = 30.0;
                btnLogout.HeightRequest = 30.0;
                btnLogout.WidthRequest = 30.0;
                SideLogo.HeightRequest = 60.0;
                SideLogo.WidthRequest = 60.0;
                LogoStack.Margin = new Thickness(20.0, 0.0, 0.0, 0.0);
                msgOverlay.Padding = new Thickness(10.0, 10.0, 10.0, 10.0);
                secondGrid.Padding = new Thickness(0.0, 0.0, 0.0, 0.0);
                frame.Padding = new Thickness(20.0, 5.0, 20.0, 5.0);
                lblErrorMessage.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label));
                Title.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label));
                BookingReferenceNo.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label));
                BookingReferenceNoValue.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Default, typeof(Label));
                lblBookingStatus.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label));
                BookingStatusValue.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Default, typeof(Label));
                lblStartTime.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label));
                Hifine.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Default, typeof(Label));
                lblEndTime.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label));
                lblHost.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label));
                HostValue.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Default, typeof(Label));
                lblAttendees.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label));
                lblAddons.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label));
                lblNotes.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label));
                NotesValue.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Default, typeof(Label));
                btnCheckout.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Default, typeof(Label));
                minusExtend.WidthRequest = 40.0;
                minushifine.FontSize = 25.0;
                plusExtend.WidthRequest = 40.0;
                plushifine.FontSize = 25.0;
                btnCheckout.HeightRequest = 40.0;
                btnCheckout.WidthRequest = 190.0;
                btnCheckInOnly.HeightRequest = 40.0;
                btnCheckInOnly.WidthRequest = 160.0;
                btnCheckInOnly.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Default, typeof(Label));
                btnCheckIn.HeightRequest = 40.0;
                btnCheckIn.WidthRequest = 160.0;
                btnCheckIn.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Default, typeof(Label));
                btnCancel.HeightRequest = 40.0;
                btnCancel.WidthRequest = 160.0;
                btnCancel.FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Default, typeof(Label));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BookingDetails"/> class.
        /// </summary>
        /// <param name="bookingId">Booking identifier.</param>
        /// <param name="fromAction">From action.</param>
        public BookingDetails(string bookingId, CallerAction fromAction = CallerAction.None) : this()
        {
            // Chained to the parameterless constructor, so the controls already exist here; the
            // view model comes from the service locator rather than being created by the page.
            bookingViewModel = ServiceLocator.Current.GetInstance<BookingViewModel>();

            // Buttons event handling
            var singleClick = new SingleClick((object s, EventArgs e) => checkout_Clicked(s, e));

            // add single click
            btnCheckout.Clicked += singleClick.Click;

            // Each button gets its own SingleClick instance; the variable is reused only as a
            // temporary, and the earlier instance stays referenced through the event it was added
            // to.
            singleClick = new SingleClick((object s, EventArgs e) => Extend_Clicked(s, e));
            btnExtend.Clicked += singleClick.Click;

            singleClick = new SingleClick((object s, EventArgs e) => CancelBooking_Clicked(s, e));
            btnCancel.Clicked += singleClick.Click;

            // The cancel-only and check-in-only buttons call the same handlers as the paired
            // buttons, so the visible layout decides which one the user sees, not which action
            // runs.
            singleClick = new SingleClick((object s, EventArgs e) => CancelBooking_Clicked(s, e));
            btnCancelOnly.Clicked += singleClick.Click;

            singleClick = new SingleClick((object s, EventArgs e) => Checkin_Clicked(s, e));
            btnCheckIn.Clicked += singleClick.Click;

            singleClick = new SingleClick((object s, EventArgs e) => Checkin_Clicked(s, e));
            btnCheckInOnly.Clicked += singleClick.Click;

            // The logout image gets a tap recognizer and is made visible only for a user who is
            // not the default user; for the default user it keeps its XAML visibility and no
            // handler.
            if (!Shared.Instance.User.IsDefaultUser)
            {
                btnLogout.IsVisible = true;
                var recognizer = new TapGestureRecognizer();
                SingleClick onLogoutSingleClick = new SingleClick(Logout_Clicked);
                recognizer.Tapped += onLogoutSingleClick.Click;
                btnLogout.GestureRecognizers.Add(recognizer);
            }

            // Two home controls exist: the btnhome image in the header, wired by tap here, and the
            // btnHome button, which is only made visible by OnAppearing when the booking is
            // missing or not accessible.
            var gestureRecognizer = new TapGestureRecognizer();
            SingleClick onHomeImgSingleClick = new SingleClick(HomeButton_Clicked);
            gestureRecognizer.Tapped += onHomeImgSingleClick.Click;
            btnhome.GestureRecognizers.Add(gestureRecognizer);

            // Home button event handling
            btnHome.Clicked += new SingleClick(Home_Clicked).Click;

            // Both interval values are set to 15 before the booking id and caller action, all
            // before the page binds to the view model, so bindings read them on first evaluation.
            bookingViewModel.IntervalEndMinute = 15;
            bookingViewModel.BookingId = bookingId;
            bookingViewModel.FromAction = fromAction;
            bookingViewModel.IntervalMinute = 15;
            // FromAction is stored here and read back in OnAppearing to choose between the
            // checkout button and the extend layout for an in-progress booking.
            BindingContext = bookingViewModel;

            device = DependencyService.Get<IDeviceOrientation>();

            // The overlay message is preset to the internet-error text so the overlay shows the
            // right wording whenever the server check reports a network error.
            this.timeConverter = new DeviceTimeConverter();
            this.lblOverlayMsg.Text = MessageConstants.API_Internet_Error;
            // Creates and starts the polling timer; this only happens in this constructor, and
            // OnAppearing and OnDisappearing later just start and stop the same instance.
            CheckInternetStatus();
            // Both cancel buttons follow the user's CanCancel flag, independent of whether the
            // user is the host; OnAppearing only controls whether their layouts are visible.
            if (Shared.Instance.User.CanCancel)
            {
                btnCancel.IsEnabled = true;
                btnCancelOnly.IsEnabled = true;
            }
            else
            {
                btnCancel.IsEnabled = false;
                btnCancelOnly.IsEnabled = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The timer is only stopped, not disposed; OnAppearing starts it again.
            if (checkServerStatusTimer != null)
            {
                checkServerStatusTimer.Stop();
            }
        }

        /// <summary>
        /// Checks the internet status.
        /// </summary>
        private void CheckInternetStatus()
        {
            // The period is RefreshFrequencySeconds whole seconds; the TimeSpan arguments are
            // days, hours, minutes, seconds, so a value of 30 gives a check every 30 seconds.
            checkServerStatusTimer = new ExtendedTimer(new TimeSpan(0, 0, 0, Shared.Instance.RefreshFrequencySeconds), () =>
            {
                // No check is made while the API URL is null or empty, so the timer keeps firing
                // but does nothing until a URL is configured.
                if (!string.IsNullOrEmpty(Shared.Instance.ApiUrl))
                {
                    // The status check is started on the thread pool and not awaited, so the timer
                    // callback returns at once and any result reaches the UI only through the view
                    // model's bindings.
                    System.Threading.Tasks.Task.Run(async () => await bookingViewModel.CheckServerStatus(Shared.Instance.ApiUrl));
                }
            }, true);

            // Stop then Start puts the new timer into a running state from a known stopped one.
            checkServerStatusTimer.Stop();
            checkServerStatusTimer.Start();
        }

        /// <summary>
        /// To show initial details
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Restarts polling each time the page is shown, pairing with the Stop in
            // OnDisappearing.
            checkServerStatusTimer.Start();

            // ConfigureAwait(false) lets the code after the await continue on any thread, which is
            // why every control change below is marshalled with BeginInvokeOnMainThread.
            var responce = await bookingViewModel.GetBookingDetails().ConfigureAwait(false);
            Device.BeginInvokeOnMainThread(() =>
            {
                // The current time is taken in UTC and compared as-is with the booking's
                // StartTime; DateTime comparison ignores Kind, so StartTime is treated as a UTC
                // value.
                DateTime currentDateTime = DateTime.Now.ToUniversalTime();
                if (responce != null)
                {
                    // The item id and booking id are kept in fields because the checkout handler
                    // sends bookingItemId to the server, not the id passed to the constructor.
                    bookingItemId = responce.BookingItem.BookingItemId;
                    bookingId = responce.BookingId;
                    bookingViewModel.ShowDetails = false;

                    // Access rule: admins, the default user, any attendee of the booking and its
                    // creator may see it; anyone else gets the unauthorized message and the home
                    // button.
                    if (Shared.Instance.User.IsAdmin || Shared.Instance.User.IsDefaultUser ||
                        responce.Attendees.AttendeeItems.Any(x => x.AppUserId == Shared.Instance.User.AppUserId)
                        || responce.CreatedBy == Shared.Instance.User.AppUserId)
                    {
                        frame.IsVisible = true;
                        bool isHost = false;

                        // Host rights go to admins, the default user, the creator and attendees
                        // with role Host or Owner; only a non-default attendee with the exact role
                        // Host also gets ShowDetails set, so an Owner or the creator alone does
                        // not.
                        if (Shared.Instance.User.IsAdmin || Shared.Instance.User.IsDefaultUser || responce.CreatedBy == Shared.Instance.User.AppUserId
                            || responce.Attendees.AttendeeItems.Any(x => x.AppUserId == Shared.Instance.User.AppUserId && (x.BookingRole == "Host" || x.BookingRole == "Owner")))
                        {
                            isHost = true;
                            if (!Shared.Instance.User.IsDefaultUser)
                            {
                                if (responce.Attendees.AttendeeItems.Any(x => x.AppUserId == Shared.Instance.User.AppUserId && x.BookingRole == "Host"))
                                {
                                    bookingViewModel.ShowDetails = true;
                                };
                            }
                        }

                        // The booking is bound once ShowDetails is known, so the attendee and
                        // add-on lists are drawn with it.
                        bookingViewModel.Booking = responce;

                        // MeetingStatus is an int and is matched against the BookingStatus values
                        // cast to int; Finished and NoShow show no action buttons at all.
                        switch (responce.BookingItem.MeetingStatus)
                        {
                            case ((int)BookingStatus.Finished):
                            case ((int)BookingStatus.NoShow):
                                break;
                            case ((int)BookingStatus.BookingItemStatus):
                                // Check-in is offered only inside a window around the start: with
                                // DefaultCheckInStartMin 10, DefaultCheckInEndMin 15 and a start
                                // of 10:00, the window runs from 9:50 to 10:15; outside it the
                                // host sees only cancel.
                                if (currentDateTime.Add(new TimeSpan(0, Shared.Instance.DefaultCheckInStartMin, 0)) >= bookingViewModel.Booking.StartTime
                                    && currentDateTime <= bookingViewModel.Booking.StartTime.Add(new TimeSpan(0, Shared.Instance.DefaultCheckInEndMin, 0)))
                                {
                                    //v8.3 changes
                                    if (string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                                        break;
                                    else 
                                    {
                                        Version webAppVesrion = new Version(Shared.Instance.WebAppVersion);
                                        Version standardVersion = new Version("8.3.0.0");

                                        if (webAppVesrion >= standardVersion)
                                        {                                        
                                            // The panel flag is read from the application
                                            // properties; it counts as true only when its text
                                            // equals "true" ignoring case, and any other non-empty
                                            // text counts as false.
                                            if (Application.Current.Properties.ContainsKey("PanelShowCheckInCheckOutExtendButtons") 
                                                && !String.IsNullOrEmpty(Application.Current.Properties["PanelShowCheckInCheckOutExtendButtons"].ToString()))
                                            {
                                                // Hosts see the check-in and cancel layout and
                                                // others the check-in-only layout; the flag only
                                                // decides whether btnCheckIn itself is visible
                                                // inside the host layout.
                                                if (Application.Current.Properties["PanelShowCheckInCheckOutExtendButtons"].ToString().ToLower().Equals("true"))
                                                {
                                                    checkInCancelLayout.IsVisible = isHost;
                                                    btnCheckIn.IsVisible = true;
                                                    checkInOnlyLayout.IsVisible = !isHost;
                                                }
                                                else
                                                {
                                                    checkInCancelLayout.IsVisible = isHost;
                                                    btnCheckIn.IsVisible = false;
                                                    checkInOnlyLayout.IsVisible = !isHost;
                                                }                                                  
                                            }
                                            else
                                            {
                                                // With the flag missing or empty, the layouts are
                                                // shown by host rights and btnCheckIn keeps its XAML
                                                // visibility.
                                                checkInCancelLayout.IsVisible = isHost;
                                                checkInOnlyLayout.IsVisible = !isHost;
                                            }
                                        }
                                        else
                                        {
                                            checkInCancelLayout.IsVisible = isHost;
                                            checkInOnlyLayout.IsVisible = !isHost;
                                        }
                                    }
                                    
                                    break;
                                }
                                else
                                {
                                    // Before the check-in window opens or after it closes, a host
                                    // can only cancel; non-hosts see no button.
                                    cancelOnlyLayout.IsVisible = isHost;
                                    break;
                                }
                            case ((int)BookingStatus.FutureBooking):
                                // A future booking offers only cancel, and only to a host.
                                cancelOnlyLayout.IsVisible = isHost;
                                break;
                            case ((int)BookingStatus.InProgress):
                                //v8.3 changes
                                if (string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                                    break;
                                else
                                {
                                    Version webAppVesrion = new Version(Shared.Instance.WebAppVersion);
                                    Version standardVersion = new Version("8.3.0.0");

                                    if (webAppVesrion >= standardVersion)
                                    {
                                        if (Application.Current.Properties.ContainsKey("PanelShowCheckInCheckOutExtendButtons"
                                            ) && !String.IsNullOrEmpty(Application.Current.Properties["PanelShowCheckInCheckOutExtendButtons"].ToString()))
                                        {
                                            if (Application.Current.Properties["PanelShowCheckInCheckOutExtendButtons"].ToString().ToLower().Equals("true"))
                                            {
                                                // Checkout appears only when the page was opened
                                                // with no caller action, and the extend layout only
                                                // for a host who came from the extend action, so the
                                                // two are never shown together.
                                                inProgressButtonsLayout.IsVisible = true;
                                                btnCheckout.IsVisible = bookingViewModel.FromAction == CallerAction.None;
                                                extendLayout.IsVisible = isHost && bookingViewModel.FromAction == CallerAction.Extend;
                                            }
                                            else
                                            {
                                                // A flag set to anything but "true" hides every
                                                // in-progress button, whatever the caller action or
                                                // host rights.
                                                inProgressButtonsLayout.IsVisible = false;
                                                btnCheckout.IsVisible = false;
                                                extendLayout.IsVisible = false;
                                            }
                                        }
                                        else
                                        {
                                            inProgressButtonsLayout.IsVisible = true;
                                            btnCheckout.IsVisible = bookingViewModel.FromAction == CallerAction.None;
                                            extendLayout.IsVisible = isHost && bookingViewModel.FromAction == CallerAction.Extend;
                                        }
                                    }
                                    else
                                    {
                                        inProgressButtonsLayout.IsVisible = true;
                                        btnCheckout.IsVisible = bookingViewModel.FromAction == CallerAction.None;
                                        extendLayout.IsVisible = isHost && bookingViewModel.FromAction == CallerAction.Extend;
                                    }
                                }
                                break;
                            default:
                                // Any other status value shows a generic error alert; the alert is
                                // not awaited, so the lambda finishes while it is shown.
                                DisplayAlert(MessageConstants.Error_Heading, MessageConstants.API_Internal_Error, MessageConstants.Alert_OK);
                                break;
                        }
                    }
                    else
                    {
                        bookingViewModel.ErrorMessage = MessageConstants.Un_Authorized;
                        btnHome.IsVisible = true;
                    }
                }
                else
                {
                    // A null response is taken to mean the booking does not exist; the home button
                    // is revealed so the user can leave the page.
                    bookingViewModel.ErrorMessage = MessageConstants.BookingNotFound;
                    btnHome.IsVisible = true;
                }
            });
        }

        /// <summary>
        /// Shows the booking fields.
        /// </summary>
        private void ShowBookingFields()
        {
            // The setting is a comma-separated list of field names; an empty string leaves every
            // field as the XAML defines it.
            if (Shared.Instance.ShowBookingFields != "")
            {
                string[] showField = Shared.Instance.ShowBookingFields.Split(',');
                if (!showField.Contains("Booking_Title"))
                {
                    Title.Text = "Test";
                }
                // When Organizer or Booking_Status is present in the list, the host row or the
                // status row respectively is hidden.
                if (showField.Contains("Organizer"))
                {
                    Host.IsVisible = false;
                }
                if (showField.Contains("Booking_Status"))
                {
                    BookingsStatus.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Checkouts the clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private async void checkout_Clicked(object sender, EventArgs e)
        {
            // The server is checked again before checkout rather than relying on the last timer
            // result, so a connection lost since then stops the request.
            await bookingViewModel.CheckServerStatus(Shared.Instance.ApiUrl);

            // When the check reports a network error the click does nothing else; the overlay
            // bound to the view model tells the user why.
            if (bookingViewModel.IsNetworkErrorVisible)
            {
                return;
            }

            try
            {
                // A null IsDependentBooking is treated like false; only an explicit true blocks
                // checkout with an alert.
                if (bookingViewModel.Booking.IsDependentBooking.HasValue)
                {
                    if (bookingViewModel.Booking.IsDependentBooking.Value)
                    {
                        await DisplayAlert(MessageConstants.Alert_Heading, MessageConstants.Booking_Dependent_booking, MessageConstants.Alert_OK);
                        return;
                    }
                }

                // CheckOut returns an empty or null string on success; any other text is an error
                // message, shown through the view model's ErrorMessage.
                var result = await bookingViewModel.CheckOut(bookingItemId);
                if (string.IsNullOrEmpty(result))
                {
                    // The confirmation page receives the same view model and a success message;
                    // pushing without animation and then removing this page means Back does not
                    // return to the checked-out booking.
                    await Navigation.PushAsync(new BookingDetailsConfirmation(bookingViewModel, MessageConstants.Booking_CheckOut_Success), false);
                    Navigation.RemovePage(this);
                }
                else
                {
                    bookingViewModel.ErrorMessage = result;
                }
            }
            catch (Exception)
            {
                // Any exception from the dependency check, the checkout call or navigation ends in
                // one generic error alert and leaves the page as it was.
                await DisplayAlert(MessageConstants.Error_Heading, MessageConstants.API_Internal_Error, MessageConstants.Alert_OK);
            }
        }
    }
}
