/*
 * Code-behind for a page that books a resource for today, with the view model resolved from the
 * service locator as the shared state. The constructor binds that view model, shrinks the layout
 * for one device model, wires the tap and click handlers, and starts a repeating server-status
 * check, which OnDisappearing stops. The start and end stepper handlers move the view model's
 * StartDateTime and EndDateTime in multiples of 15 minutes within today, skipping times the view
 * model rejects. Confirm validates the times, title and date, checks the user's rights and email,
 * books through the view model and moves to the confirmation page. Every handler clears or sets
 * the view model's ErrorMessage, which is how the page reports problems.
 */
using System;
using System.Threading.Tasks;
using CommonServiceLocator;
using Microsoft.AppCenter.Crashes;
using BrameVel.Contracts;
using BrameVel.Controls;
using BrameVel.CustomRenderers;
using BrameVel.Models;
using BrameVel.Utilities;
using BrameVel.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
   
namespace BrameVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourceBooking
    {
        private NewBookingViewModel ViewModel;
        /// <summary>
        /// Used only for the start-time-in-the-past message in StartTimeInterval_Tapped; every
        /// other message comes from MessageConstants.
        /// </summary>
        private readonly ResourceHelper resourceHelper = new ResourceHelper();
        /// <summary>
        /// Resolved as the global instance in the constructor; TxtTitle_Focused reads its
        /// orientation to decide whether to lift the layout.
        /// </summary>
        private IDeviceOrientation device;
        /// <summary>
        /// Built in CheckInternetStatus and stopped in OnDisappearing, which checks for null before
        /// stopping it.
        /// </summary>
        private ExtendedTimer checkServerStatusTimer;

        public ResourceBooking()
        {
            InitializeComponent();
            // Set here and again on each timer tick, so the overlay always holds the
            // internet-error text.
            lblOverlayMsg.Text = MessageConstants.API_Internet_Error;
            ViewModel = ServiceLocator.Current.GetInstance<NewBookingViewModel>();
            var deviceModel = DeviceInfo.Model;
            // The model string must match exactly. On a match the rest of this block shrinks
            // padding, fonts and buttons and hides two spacer views.
            if (!string.IsNullOrWhiteSpace(deviceModel)
                && deviceModel.Equals(Shared.Instance.NeatPadString))
            {
                #region Customize size for Neatpad
                rootSubLayout.Padding = new Thickness(20, 10, 20, 0);
                btnHome.HeightRequest = 30;
                btnHome.WidthRequest = 30;
                btnLogout.HeightRequest = 30;
                btnLogout.WidthRequest = 30;
                logo.HeightRequest = 60;
                logo.WidthRequest = 60;
                resourceFrame.Margin = new Thickness(5, 0, 10, 0);
                resourceFrame.Padding = new Thickness(10, 5, 10, 5);
                lblErrorMessage.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                resourceBoxView.IsVisible = false;
                lblRequiresAuthorization.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                startTimeStack.Spacing = 9;
                intervalStart.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                intervalStart.VerticalOptions = LayoutOptions.Center;
                intervalStart.WidthRequest = 70;
                startMinusFrame.Padding = new Thickness(4, 4, 4, 4);
                startMinusFrame.WidthRequest = 50;
                startMinusLabel.FontSize = 25;
                startTimeFrame.Padding = new Thickness(6, 6, 6, 6);
                startTimeFrame.WidthRequest = 100;
                startPlusFrame.Padding = new Thickness(4, 4, 4, 4);
                startPlusFrame.WidthRequest = 50;
                startPlusLabel.FontSize = 25;
                endTimeStack.Spacing = 9;
                intervalEnd.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                intervalEnd.VerticalOptions = LayoutOptions.Center;
                intervalEnd.WidthRequest = 70;
                endMinusFrame.Padding = new Thickness(4, 4, 4, 4);
                endMinusFrame.WidthRequest = 50;
                endMinusLabel.FontSize = 25;
                endTimeFrame.Padding = new Thickness(6, 6, 6, 6);
                endTimeFrame.WidthRequest = 100;
                endPlusFrame.Padding = new Thickness(4, 4, 4, 4);
                endPlusFrame.WidthRequest = 50;
                endPlusLabel.FontSize = 25;
                spacerBoxView.IsVisible = false;
                confirmBooking.Margin = new Thickness(0, 0, 0, 0);
                confirmBooking.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                confirmBooking.Padding = new Thickness(0, 0, 0, 0);
                confirmBooking.HeightRequest = 40;
                confirmBooking.WidthRequest = 170;
                timeline.Margin = new Thickness(20, 10, 20, 5);
                timeline.HeightRequest = 70;
                timeline.VerticalOptions = LayoutOptions.End;
                seperatorBoxView.HeightRequest = 2;
                #endregion
            }
            // The logout button gets its tap handler only for users who are not the default user.
            if (!Shared.Instance.User.IsDefaultUser)
            {
                btnLogout.IsVisible = true;
                TapGestureRecognizer tapLogout = new TapGestureRecognizer();
                tapLogout.Tapped += new SingleClick(Logout_Clicked).Click;
                btnLogout.GestureRecognizers.Add(tapLogout);
            }
            TapGestureRecognizer tapHome = new TapGestureRecognizer();
            tapHome.Tapped += new SingleClick(Home_Clicked).Click;
            btnHome.GestureRecognizers.Add(tapHome);
            // The view model is bound only after it is resolved, so the XAML bindings read its
            // StartDateTime, EndDateTime and ErrorMessage.
            BindingContext = ViewModel;
            // Confirm, home and logout are all attached through SingleClick wrappers rather than
            // directly.
            confirmBooking.Clicked += new SingleClick(ConfirmBooking_Clicked).Click;
            txtTitle.Focused += TxtTitle_Focused;
            txtTitle.Unfocused += TxtTitle_Unfocused;
            device = DependencyService.Get<IDeviceOrientation>(DependencyFetchTarget.GlobalInstance);
            CheckInternetStatus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (checkServerStatusTimer != null)
            {
                checkServerStatusTimer.Stop();
            }
        }

        private void CheckInternetStatus()
        {
            // The four-argument TimeSpan is days, hours, minutes and seconds, so a
            // RefreshFrequencySeconds of 30 gives a 30-second period. Each tick starts
            // CheckServerStatus on the thread pool without awaiting it and drops its result; no
            // check runs while ApiUrl is null or empty.
            checkServerStatusTimer = new ExtendedTimer(new TimeSpan(0, 0, 0, Shared.Instance.RefreshFrequencySeconds), () =>
            {
                lblOverlayMsg.Text = MessageConstants.API_Internet_Error;
                if (!string.IsNullOrEmpty(Shared.Instance.ApiUrl))
                {
                    Task.Run(async () => {
                        return await ViewModel.CheckServerStatus(Shared.Instance.ApiUrl);
                    });
                        
                }
                return;
            }, true);
            checkServerStatusTimer.Stop();
            checkServerStatusTimer.Start();
        }

        /// <summary>
        ///  Title Entry Focused action to take when we focus 
        /// </summary>

        private void TxtTitle_Focused(object sender, FocusEventArgs e)
        {
            // Only landscape lifts the root layout 220 units over 300 ms. Unfocus always slides it
            // back to 0, which is harmless in portrait where it never moved.
            if (device.GetOrientation() == DeviceOrientations.Landscape)
            {
                rootLayOut.TranslateTo(0, -220, 300, Easing.SinInOut);
            }
        }

        /// <summary>
        ///  Title Entry Unfocused action to take when we press other
        /// </summary>
        private void TxtTitle_Unfocused(object sender, FocusEventArgs e)
        {
            rootLayOut.TranslateTo(0, 0, 300, Easing.SinInOut);
        }

        /// <summary>
        /// Override for OnAppearingEvents
        /// </summary>
        protected override void OnAppearing()
        { 
            try {
                base.OnAppearing();
                // The timeline is refreshed on every appearance. Any exception here goes to App
                // Center Crashes instead of being thrown.
                timeline.Refresh();
            } 
            catch(Exception ex) { 
                Crashes.TrackError(ex);
            }
        }

        private async void ConfirmBooking_Clicked(object sender, EventArgs e)
        {
          
            // The server status is awaited first. If the view model then shows a network error, no
            // validation runs and ErrorMessage keeps its previous value.
            await ViewModel.CheckServerStatus(Shared.Instance.ApiUrl);
            if (ViewModel.IsNetworkErrorVisible)
            {
                return;
            }
            try
            {
                // The message is cleared first so that an empty message after all the checks means
                // every check passed.
                ViewModel.ErrorMessage = string.Empty;
                if (ViewModel.StartDateTime >= ViewModel.EndDateTime)
                {
                    ViewModel.ErrorMessage = MessageConstants.Booking_StartTime;
                }
                if (ViewModel.EndDateTime <= ViewModel.StartDateTime)
                {
                    ViewModel.ErrorMessage = MessageConstants.Booking_Endtime;
                }
                if (string.IsNullOrWhiteSpace(txtTitle.Text))
                {
                    ViewModel.ErrorMessage = MessageConstants.Booking_EnterTitle;
                }
                // The title must be at most 300 characters; whitespace-only titles were already
                // caught by the check above.
                if (!string.IsNullOrWhiteSpace(txtTitle.Text) && txtTitle.Text.Length > 300)
                {
                    ViewModel.ErrorMessage = MessageConstants.Booking_MaxLengthTitle;
                }
                // Both ends must fall on today's local date; an end at the next midnight closes
                // today. This is the last check, so its message replaces any earlier one: when
                // several checks fail, only the last failing one is shown.
                if(ViewModel.StartDateTime.ToLocalTime().Date != DateTime.Today || ViewModel.StartDateTime.ToLocalTime().Date != ViewModel.EndDateTime.AddTicks(-1).ToLocalTime().Date) 
                {
                    ViewModel.ErrorMessage = MessageConstants.Booking_Date_OutSideRange;
                }
                // Only with no message does booking go ahead. Any failed check instead refreshes
                // the timeline, and the message stays visible.
                if (string.IsNullOrEmpty(ViewModel.ErrorMessage))
                {
                    // The booking-rights check comes before the email check, so a user without
                    // rights sees Booking_NotAuthorized even when the email address is missing.
                    if (Shared.Instance.User.CanBook)
                    {
                        if (!string.IsNullOrWhiteSpace(Shared.Instance.User.EmailAddress))
                        {
                            // On success the same view model is passed to BookingConfirmation, and
                            // this page is removed so that it is no longer in the navigation
                            // stack.
                            var bookingSuccess = await ViewModel.QuickBookResource();
                            if (bookingSuccess)
                            {
                                await Navigation.PushAsync(new BookingConfirmation(ViewModel ,false));
                                Navigation.RemovePage(this);
                            }
                            else
                            {
                                // A failed booking refreshes the timeline before it shows the
                                // booking error.
                                timeline.Refresh();
                                ViewModel.ErrorMessage = MessageConstants.Booking_BookError;
                            }
                        }
                        else
                        {
                            ViewModel.ErrorMessage = MessageConstants.Booking_EmailRequired;
                        }
                    }
                    else
                    {
                        ViewModel.ErrorMessage = MessageConstants.Booking_NotAuthorized;
                    }
                }
                else
                {
                    timeline.Refresh();
                }
            }
            catch (Exception)
            {
                // Any exception in validation, booking or navigation becomes the internal-error
                // message; unlike OnAppearing, nothing is reported to Crashes.
                ViewModel.ErrorMessage = MessageConstants.API_Internal_Error;
            }
        }
        
        private void StartTimeInterval_Tapped(object sender, EventArgs e)
        {
            
            ViewModel.ErrorMessage = string.Empty;
            var canStep = true;
            // The tapped Frame's BindingContext is the step count, so 1 gives +15 minutes and -2
            // gives -30. A context that Convert.ToInt16 cannot handle throws here.
            var stepMinutes = Convert.ToInt16(((Frame)sender).BindingContext) * 15;
            // Restrict booking within today's slot
            var maxCurrentTime = DateTime.Today.Date.AddDays(1).AddMinutes(-15).ToUniversalTime();
            // The latest start is 23:45 local today, converted to UTC. The first check blocks a
            // start before now and the second blocks one past 23:45. The third, a start at or
            // after the end, only sets a message and still lets the step run.
            if (ViewModel.StartDateTime.AddMinutes(stepMinutes) < DateTime.Now.ToUniversalTime())
            {
                ViewModel.ErrorMessage = resourceHelper.GetResourceString("Msg_BookingStartTimeNow");
                canStep = false;
            }
            else if (ViewModel.StartDateTime.AddMinutes(stepMinutes) > maxCurrentTime)
            {
                ViewModel.ErrorMessage = MessageConstants.Extend_Limit; canStep = false;
            }
            else if (ViewModel.StartDateTime.AddMinutes(stepMinutes) >= ViewModel.EndDateTime)
            {
                ViewModel.ErrorMessage = MessageConstants.Booking_StartTime;
            }
            if (canStep)
            {
                // Only a start whose minute is not a multiple of 15 goes through RoundDown before
                // stepping; seconds are not looked at.
                if (ViewModel.StartDateTime.TimeOfDay.Minutes % 15 != 0)
                {
                    ViewModel.StartDateTime = ViewModel.RoundDown(ViewModel.StartDateTime);
                }
                // The step runs at least once. It repeats while the new start is not an available
                // slot and one more step would still be after now and within today's slot, so it
                // skips over booked slots without walking into the past or past the daily limit.
                do
                {
                    ViewModel.StartDateTime = ViewModel.StartDateTime.AddMinutes(stepMinutes);
                } while (!ViewModel.CheckForAvailableSlot(ViewModel.StartDateTime) &&
                         ViewModel.StartDateTime.AddMinutes(stepMinutes) > DateTime.Now.ToUniversalTime() &&
                         ViewModel.StartDateTime.AddMinutes(stepMinutes) <= maxCurrentTime);
            }
        }

        private void EndTime_Interval_Tapped(object sender, EventArgs e)
        {
            ViewModel.ErrorMessage = string.Empty;
            var canStep = true;
            var stepMinutes = Convert.ToInt16(((Frame)sender).BindingContext) * 15;
            // Restrict booking within today's slot
            var maxCurrentTime = DateTime.Today.Date.AddDays(1).ToUniversalTime();
            // Unlike the start, the end always passes through RoundUp, and that happens before the
            // checks. Its limit is next local midnight with no 15-minute margin, which matches the
            // AddTicks(-1) date check in ConfirmBooking_Clicked.
            ViewModel.EndDateTime = ViewModel.RoundUp(ViewModel.EndDateTime);
            // The checks mirror the start handler: an end before now or past midnight blocks the
            // step, and an end at or before the start only sets a message.
            if (ViewModel.EndDateTime.AddMinutes(stepMinutes) < DateTime.Now.ToUniversalTime())
            {
                ViewModel.ErrorMessage = MessageConstants.Booking_EndTime_Now; canStep = false;
            }
            else if (ViewModel.EndDateTime.AddMinutes(stepMinutes) > maxCurrentTime)
            {
                ViewModel.ErrorMessage = MessageConstants.Extend_Limit; canStep = false;
            }
            else if (ViewModel.EndDateTime.AddMinutes(stepMinutes) <= ViewModel.StartDateTime)
            {
                ViewModel.ErrorMessage = MessageConstants.Booking_Endtime;
            }
            if (canStep)
            {
                // The step repeats until CheckForAvailableSlotbyEndTime accepts the new end or the
                // next step would fall before now or past the daily limit.
                do
                {
                    ViewModel.EndDateTime = ViewModel.EndDateTime.AddMinutes(stepMinutes);
                } while (!ViewModel.CheckForAvailableSlotbyEndTime(ViewModel.EndDateTime) &&
                         ViewModel.EndDateTime.AddMinutes(stepMinutes) > DateTime.Now.ToUniversalTime() &&
                         ViewModel.EndDateTime.AddMinutes(stepMinutes) <= maxCurrentTime);
            }
        }

        /// <summary>
        /// Logout Button Clicked
        /// </summary>
        private async void Logout_Clicked(object sender, EventArgs e)
        {
            // DisplayAlert returns true only for the OK button, so logging out needs an explicit
            // confirmation.
            var confirm = await DisplayAlert(MessageConstants.Alert_Heading,
                MessageConstants.Logout_Confirmation,
                MessageConstants.Alert_OK, MessageConstants.Alert_Cancel);
            if (confirm)
            {
                  PageHelper.LogOut();               
            }

        }
        /// <summary>
        /// Home Button Clicked
        /// </summary>
        private async void Home_Clicked(object sender, EventArgs e)
        {
            // Going home asks for no confirmation and leaves ErrorMessage and the timer as they
            // are; the method is async but awaits nothing.
            PageHelper.ReSetToHome();
        }
        
    }
}
