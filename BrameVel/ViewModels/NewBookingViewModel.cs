namespace BrameVel.ViewModels
{
    using BrameVel.Models;
    using BrameVel.Models.Booking;
    using BrameVel.Models.ResourceDetail;
    using BrameVel.Services;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    /// <summary>
    /// Books the panel's room from now for the chosen times (UTC) and title. Times step in
    /// Shared.TimeSlotsMinute slots.
    /// </summary>
    public class NewBookingViewModel : BaseViewModel
    {
        private string _errorMessage;
        private DateTime _startDateTime;
        private DateTime _endDateTime;

        public Resource Resource => Shared.Instance.Resource;

        public string BookingTitle { get; set; }

        public Booking NewBooking { get; set; }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        public DateTime StartDateTime
        {
            get
            {
                return _startDateTime;
            }
            set
            {
                _startDateTime = value;
                OnPropertyChanged(nameof(StartDateTime));
            }
        }

        public DateTime EndDateTime
        {
            get
            {
                return _endDateTime;
            }
            set
            {
                _endDateTime = value;
                OnPropertyChanged(nameof(EndDateTime));
            }
        }

        /// <summary>
        /// The booking starts now and ends at the slot boundary at least one slot later.
        /// </summary>
        public NewBookingViewModel(IApiHelper apiHelper)
        {
            _apiHelper = apiHelper;
            DateTime now = DateTime.UtcNow;
            StartDateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, DateTimeKind.Utc);
            EndDateTime = RoundUp(StartDateTime.AddMinutes(Shared.Instance.TimeSlotsMinute));
        }

        public DateTime RoundDown(DateTime time)
        {
            long slot = TimeSpan.FromMinutes(Shared.Instance.TimeSlotsMinute).Ticks;
            return new DateTime(time.Ticks - time.Ticks % slot, time.Kind);
        }

        public DateTime RoundUp(DateTime time)
        {
            long slot = TimeSpan.FromMinutes(Shared.Instance.TimeSlotsMinute).Ticks;
            return new DateTime((time.Ticks + slot - 1) / slot * slot, time.Kind);
        }

        /// <summary>
        /// True when no known booking, setup and breakdown included, is running at start.
        /// </summary>
        public bool CheckForAvailableSlot(DateTime start)
        {
            return Shared.Instance.Bookings == null || !Shared.Instance.Bookings.Any(b => b.StartWithSetUpTime <= start && start < b.FinishWithBreakDownTime);
        }

        /// <summary>
        /// True when no known booking, setup and breakdown included, is running just before end.
        /// </summary>
        public bool CheckForAvailableSlotbyEndTime(DateTime end)
        {
            return Shared.Instance.Bookings == null || !Shared.Instance.Bookings.Any(b => b.StartWithSetUpTime < end && end <= b.FinishWithBreakDownTime);
        }

        /// <summary>
        /// Creates the booking on the server for the current user. It succeeds when the server
        /// processed it and gave it a reference number; the booking is then kept in NewBooking.
        /// </summary>
        public async Task<bool> QuickBookResource()
        {
            IsBusy = true;
            string url = "/api/Booking/QuickBook";

            var param = new
            {
                ResourceId = Shared.Instance.ResourceId,
                Title = BookingTitle,
                StartTime = StartDateTime,
                EndTime = EndDateTime,
                BookingCurrentUserId = Shared.Instance.User.AppUserId,
                HostEmailAddress = Shared.Instance.User.EmailAddress,
                OnBehalfBookingUserId = "07b9eff1-4559-4b1f-95b5-5fb1a26b9ce8",
                BookingItemStatusId = Application.Current.Properties[Resource.IsRequireAuth ? "BrameVelDefaultRequireAuthStatus" : "BrameVelDefaultBookingStatus"],
                Timezone = "UTC"
            };

            var result = await _apiHelper.PostJsonAsync<object, Booking>(url, param).ConfigureAwait(false);
            IsBusy = false;

            if (result != null && !string.IsNullOrWhiteSpace(result.ReferenceNumber) && result.WasBookingProcessed)
            {
                NewBooking = result;
                return true;
            }
            return false;
        }
    }
}
