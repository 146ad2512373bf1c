using BrameVel.CustomRenderers;
using BrameVel.Services;
using BrameVel.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameVel.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ResourceBooking : ContentPage
	{
        #region [ Constructors ]
		public ResourceBooking ()
		{
			InitializeComponent ();
            dependencyStarter();
        }
        #endregion

        #region [ Private Helpers ]

        private void LoadSchedular(TimeSpan duration, object clickedView)
        {

            int selectedbindingContext = 0;
            // Tap targets carry their step as a BindingContext string ("-1" or "1" in the XAML),
            // so the sign of the converted value tells minus from plus. Any sender that is not a
            // CustomFrame is cast to ExtendedBorderEntry, and any other type throws here.
            if (clickedView.GetType().Name == "CustomFrame")
            {
                var statefilter = (Xamarin.Forms.Frame)clickedView;
                selectedbindingContext = Convert.ToInt32(statefilter.BindingContext);
            }
            else
            {
                var statefilter = (BrameVel.CustomRenderers.ExtendedBorderEntry)clickedView;
                selectedbindingContext = Convert.ToInt32(statefilter.BindingContext);
            }
            bool minusClicked = (selectedbindingContext < 0) ? true : false;
            // A zero or full-day (1440 minute) duration leaves the timeline as it is.
            if (duration.TotalMinutes == 0 || duration.TotalMinutes == 1440)
            {
                return;
            }
            
            //if the booking is TimeOfDay type, we need to add an offset here before we render timeline
            duration = duration.Add(TimeSpan.FromMinutes(offsetSpan.TotalMinutes));
            if (schedularViewControl != null)
            {
                //client is updating end time to earlier than start time and there is a day span
                if ((duration.TotalMinutes > 60 && duration.TotalMinutes < 1440) && (this.startTime.TotalMinutes > this.endTime.TotalMinutes) && !minusClicked)
                {
                    // The range check keeps duration under 1440 minutes, so noOfDays is 0 here and
                    // startTime equals duration. For example, 90 minutes gives 01:30.
                    int noOfDays = (int)(duration.TotalMinutes / 1440);
                    startTime = duration.Subtract(TimeSpan.FromDays(noOfDays));
                }
                else
                {
                    // Formatting as hh:mm and parsing back drops seconds and whole days from the
                    // booking start.
                    this.startTime = TimeSpan.Parse(ViewModel.BookingStartTime.ToString(@"hh\:mm"));
                    if(isMeetingEndTimeUpdate && !minusClicked)
                    this.startTime = new TimeSpan(0, 0, 0);
                }
                //Updating start time
                schedularViewControl.SchedularStartTime = this.startTime;

                //Updating duration
                schedularViewControl.IntervalDuration = (int)duration.TotalMinutes;
            }
        }

        private void HandlePeekerClicked(object sender, EventArgs e)
        {
            this.ViewModel.BlockBooking.IsPeekerVisible = (this.ViewModel.BlockBooking.IsPeekerVisible == false) ? true : false;
            if (ViewModel.BlockBooking.IsPeekerVisible)
            {
                // Sent only when the peeker opens, not when it closes.
                MessagingCenter.Send<ResourceBooking>(this, "CloseSearchTextView");

            }
        }

        private void toggleProgressIndicator(bool setBusy)
        {
            // The busy flag, overlay and loader image are always set together so they cannot
            // disagree.
            ViewModel.IsBusy = setBusy;
            OverlayVisibility = setBusy;
            activityIndicator.IsVisible = setBusy;
        }

        private void dependencyStarter()
        {

            // The existing instance is kept and DependencyService is asked only when none is set.
            _bookingIntervals = _bookingIntervals ?? DependencyService.Resolve<IBookingInterval>();
        }

        private void HandleIntervalClicked(object sender, EventArgs e)
        {
            var clickedView = sender;

            // With no IBookingInterval resolved, the indicator is not toggled, but the state is
            // still parsed.
            if (_bookingIntervals != null)
            {
                _bookingIntervals.ToggleStateIndicator(this, clickedView);
            }
            // ClassId must match an enum member name. On a failed parse, TryParse writes the
            // default value into the state.
            Enum.TryParse(((Xamarin.Forms.View)clickedView).ClassId, out ViewModel.BlockBooking.BlockBookingState);
        }
        #endregion

        #region [ Tap Gesture ]

        private async void StartTimeInterval_Tapped(object sender, EventArgs e)
        {
            isStartTimeButtonTapped = true;
            startTimeStack.IsEnabled = false;
            endTimeStack.IsEnabled = true;
            // prevEndTime is captured only on the first start-time tap, so repeated taps keep the
            // end time from before editing began.
            if (isEndTimeUpdate != true)
            {
                prevEndTime = ViewModel.BlockBooking.EndTime;
            }
            isEndTimeUpdate = true;
            bool isEndTimeNoFive = IsEndTimeRoundedNoFiveZero(ViewModel.BlockBooking.EndTime);

            if (isEndTimeNoFive)
            {
                LoadSchedulerInterval(prevEndTime);
            }
            else
            {
                LoadSchedulerInterval(ViewModel.BlockBooking.EndTime);
            }
            // Four awaited 250 ms moves make a shake of about one second: out 5 left, shrink, 5
            // right, then back to the start position.
            await startTimeStack.LayoutTo(new Rectangle(startTimeStack.X - 5, startTimeStack.Y, startTimeStack.Width + 10, startTimeStack.Height), 250, Easing.Linear);
            await startTimeStack.LayoutTo(new Rectangle(startTimeStack.X, startTimeStack.Y, startTimeStack.Width - 10, startTimeStack.Height), 250, Easing.Linear);
            await startTimeStack.LayoutTo(new Rectangle(startTimeStack.X + 5, startTimeStack.Y, startTimeStack.Width, startTimeStack.Height), 250, Easing.Linear);
            await startTimeStack.LayoutTo(new Rectangle(startTimeStack.X, startTimeStack.Y, startTimeStack.Width, startTimeStack.Height), 250, Easing.Linear);
        }

        /** <summary>On tap function to change end time interval usng minus and plus control value </summary>*/
        private async void EndTime_Interval_Tapped(object sender, EventArgs e)
        {
            isStartTimeButtonTapped = false;
            endTimeStack.IsEnabled = false;
            startTimeStack.IsEnabled = true;
            prevEndTime = ViewModel.BlockBooking.EndTime;
            // The end-time controls load the interval from the start time, unlike the start-time
            // handler, which works from an end time.
            LoadSchedulerInterval(ViewModel.BlockBooking.StartTime);

            // This is the same one-second shake as on the start-time row, applied to the end-time
            // row.
            await endTimeStack.LayoutTo(new Rectangle(endTimeStack.X - 5, endTimeStack.Y, endTimeStack.Width + 10, endTimeStack.Height), 250, Easing.Linear);
            await endTimeStack.LayoutTo(new Rectangle(endTimeStack.X, endTimeStack.Y, endTimeStack.Width - 10, endTimeStack.Height), 250, Easing.Linear);
            await endTimeStack.LayoutTo(new Rectangle(endTimeStack.X + 5, endTimeStack.Y, endTimeStack.Width, endTimeStack.Height), 250, Easing.Linear);
            await endTimeStack.LayoutTo(new Rectangle(endTimeStack.X, endTimeStack.Y, endTimeStack.Width, endTimeStack.Height), 250, Easing.Linear);
        }

        private async void ResourceBookingPage_Tapped(object sender, EventArgs e)
        {
            // Ignored while search text is entered. Otherwise it switches to start-time editing
            // and loads the later of the current and previous end times.
            if (isSearchTextEntered != true)
            {
                isStartTimeButtonTapped = true;
                startTimeStack.IsEnabled = false;
                endTimeStack.IsEnabled = true;
                isEndTimeUpdate = true;
                if (ViewModel.BlockBooking.EndTime <= prevEndTime)
                {
                    LoadSchedulerInterval(prevEndTime);
                }
                else
                {
                    LoadSchedulerInterval(ViewModel.BlockBooking.EndTime);
                }
            }
        }

        private async void ResourceBookingPage_type(object sender, EventArgs e)
        {
            if (isSearchTextEntered != true)
            {
                // A blank title never overwrites the last non-blank one kept in _bookingTitleText.
                if (!String.IsNullOrWhiteSpace(txtTitle.Text))
                {
                    _bookingTitleText = txtTitle.Text;
                }
                isStartTimeButtonTapped = true;
                startTimeStack.IsEnabled = false;
                endTimeStack.IsEnabled = true;
                isEndTimeUpdate = true;
                if (ViewModel.BlockBooking.EndTime <= prevEndTime)
                {
                    LoadSchedulerInterval(prevEndTime);
                }
                else
                {
                    LoadSchedulerInterval(ViewModel.BlockBooking.EndTime);
                }
            }
        }

        #endregion
    }
}
