/*
 * Drives a room panel's home screen. It loads the configured resource and its settings, then loads
 * the bookings for the property's current day. From those it sets a status text, a header colour,
 * an LED state and the list of later meetings. GetAppSettings or GetAppSettingsRefresh write panel
 * colours and default statuses into Application.Current.Properties. GetResourceDetail fills
 * Shared.Instance with timing values that GetResourceBookings and CheckNoShowMeeting read, such as
 * AutoReleaseTimeoutMinute, DefaultCheckInEndMin and DefaultNoShowUserId, so those rules need the
 * detail load to have run first. Most button handlers restart one shared session timer, which
 * returns the panel to the default user and the root page.
 */
using BrameVel.Contracts;
using BrameVel.CrestronInterface;
using BrameVel.LEDIntegration;
using BrameVel.Models;
using BrameVel.Models.Booking;
using BrameVel.Models.ResourceDetail;
using BrameVel.Services;
using BrameVel.Themes;
using BrameVel.Utilities;
using BrameVel.Views;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using static BrameVel.Utilities.Enums;
using Version = System.Version;

namespace BrameVel.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Upper-case action labels in the current language. BookingStatusText is set to one of
        /// these and BookingStatusImage compares against them, so OnLanguageChanged reloads all
        /// three when the language switches.
        /// </summary>
        public string CHECKOUT = MessageConstants.CheckOut_Upper;
        public string CHECKIN = MessageConstants.CheckIn_Upper;
        public string VIEWDETAILS = MessageConstants.ViewDetails_Upper;

        public bool NoInternet = true;
        public bool _isSmartBookingVisible = true;

        private readonly IDevice _device;
        private readonly ResourceHelper resourceHelper;
        /// <summary>
        /// Starts true, so the admin button is usable before any other code changes it.
        /// </summary>
        private bool isAdminButtonEnabled = true;
        /// <summary>
        /// Session timer shared by the admin, current-meeting, extend and smart-book handlers. Each
        /// of them stops the previous timer before creating and starting a new one.
        /// </summary>
        private ExtendedTimer enableAutoLogoff;
        #region Properties
        private bool _isRefreshing;
        /// <summary>
        /// Set true while GetResourceBookings runs and cleared on both its success and failure
        /// paths.
        /// </summary>
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        private Command _refreshCommand;
        /// <summary>
        /// Has only a getter: the command is built in the constructor and not replaced afterwards.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return _refreshCommand;
            }
        }

        private bool _isInActiveResource;
        public bool IsInActiveResource
        {
            get
            {
                return _isInActiveResource;
            }
            set
            {
                _isInActiveResource = value;
                OnPropertyChanged(nameof(IsInActiveResource));
            }
        }

        /// <summary>
        /// Backed by Shared.Instance rather than a field, so other code reading
        /// Shared.Instance.Resource sees the same object this setter assigns.
        /// </summary>
        public Resource Resource
        {
            get { return Shared.Instance.Resource; }
            set
            {
                Shared.Instance.Resource = value;
                OnPropertyChanged(nameof(Resource));
            }
        }

        public bool IsSmartBookingVisible
        {
            get { return _isSmartBookingVisible; }
            set
            {
                _isSmartBookingVisible = value;
                OnPropertyChanged(nameof(IsSmartBookingVisible));
            }
        }

        private string _statusMessage;
        public string StatusMessage
        {
            get
            {
                return _statusMessage;
            }
            set
            {
                _statusMessage = value;
                OnPropertyChanged(nameof(StatusMessage));
            }
        }

        private string _subStatusMessage;
        public string SubStatusMessage
        {
            get
            {
                return _subStatusMessage;
            }
            set
            {
                _subStatusMessage = value;
                OnPropertyChanged(nameof(SubStatusMessage));
            }
        }

        private string _bookingStatusText;
        public string BookingStatusText
        {
            get
            {
                return _bookingStatusText;
            }
            // BookingStatusImage and IsCurrentMeetingCheckedIn are derived, and the CurrentBooking
            // setter does not announce IsCurrentMeetingCheckedIn. Setting this text is therefore
            // what makes bindings re-read both.
            set
            {
                _bookingStatusText = value;
                OnPropertyChanged(nameof(BookingStatusText));
                OnPropertyChanged(nameof(BookingStatusImage));
                OnPropertyChanged(nameof(this.IsCurrentMeetingCheckedIn));
            }
        }

        /// <summary>
        /// True only when a current booking exists and is already in progress. It is re-announced
        /// when BookingStatusText changes, not when CurrentBooking changes.
        /// </summary>
        public bool IsCurrentMeetingCheckedIn
        {
            get
            {
                return (CurrentBooking != null && CurrentBooking.MeetingStatus == BookingStatus.InProgress);
            }
        }

        /// <summary>
        /// Empty for the check-in and view-details labels, "tick" for anything else, including a
        /// null text. Example: CHECKOUT gives "tick" and CHECKIN gives "".
        /// </summary>
        public string BookingStatusImage
        {
            get
            {
                return (_bookingStatusText == CHECKIN || _bookingStatusText == VIEWDETAILS) ? "" : "tick";
            }
        }

        private List<Booking> _bookings;
        /// <summary>
        /// The list of later meetings shown beside the current one. It is a plain List, so adding
        /// items raises nothing by itself; GetResourceBookings re-assigns the property to make
        /// bindings reload it.
        /// </summary>
        public List<Booking> Bookings
        {
            get
            {
                return _bookings;
            }
            set
            {
                _bookings = value;
                OnPropertyChanged(nameof(Bookings));
            }
        }

        private Booking _currentBooking { get; set; }
        public Booking CurrentBooking
        {
            get
            {
                return _currentBooking;
            }
            set
            {
                _currentBooking = value;
                OnPropertyChanged(nameof(CurrentBooking));
            }
        }

        private DateTime _startDate { get; set; }
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                OnPropertyChanged(nameof(StartDate));
            }
        }

        private DateTime _endDate { get; set; }
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
                OnPropertyChanged(nameof(EndDate));
            }
        }

        private string messageText;
        public string MessageText
        {
            get
            {
                return messageText;
            }
            set
            {
                messageText = value;
                OnPropertyChanged(nameof(MessageText));
            }
        }

        private bool noCOnfigMessageIsVisible;
        public bool IsNoCOnfigMessageVisible
        {
            get
            {
                return noCOnfigMessageIsVisible;
            }
            set
            {
                noCOnfigMessageIsVisible = value;
                OnPropertyChanged(nameof(IsNoCOnfigMessageVisible));
            }
        }

        public bool IsAdminButtonEnabled
        {
            get
            {
                return isAdminButtonEnabled;
            }
            set
            {
                isAdminButtonEnabled = value;
                OnPropertyChanged(nameof(IsAdminButtonEnabled));
            }
        }

        private bool isRoomInfoButtonEnabled;
        public bool IsRoomInfoButtonEnabled
        {
            get
            {
                return isRoomInfoButtonEnabled;
            }
            set
            {
                isRoomInfoButtonEnabled = value;
                OnPropertyChanged(nameof(IsRoomInfoButtonEnabled));
            }
        }

        private bool isMeetingLayoutVisible;
        public bool IsMeetingLayoutVisible
        {
            get
            {
                return isMeetingLayoutVisible;
            }
            set
            {
                isMeetingLayoutVisible = value;
                OnPropertyChanged(nameof(IsMeetingLayoutVisible));
            }
        }

        private bool isLogoffButtonEnabled;
        public bool IsLogoffButtonEnabled
        {
            get
            {
                return isLogoffButtonEnabled;
            }
            set
            {
                isLogoffButtonEnabled = value;
                OnPropertyChanged(nameof(IsLogoffButtonEnabled));
            }
        }

        private string noConfigMessage;
        public string NoConfigMessage
        {
            get
            {
                return noConfigMessage;
            }
            set
            {
                noConfigMessage = value;
                OnPropertyChanged(nameof(NoConfigMessage));
            }
        }

        public ICommand AdminNavigationCommand { get; set; }
        public ICommand RoomInfoCommand { get; set; }
        public ICommand LogOffCommand { get; set; }
        public ICommand CurrentMeetingCommand { get; set; }
        public ICommand ExtendMeetingCommand { get; set; }
        public ICommand SmartBookingCommand { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// The LanguageChanged subscription is never removed here, so App.LanguageService keeps
        /// this view model reachable for as long as that service lives.
        /// </summary>
        public HomeViewModel(IApiHelper apiHelper)
        {
            _apiHelper = apiHelper;
            resourceHelper = new ResourceHelper();
            App.LanguageService.LanguageChanged += OnLanguageChanged;

            _device = DependencyService.Get<IDevice>();
            _refreshCommand = new Command(async () =>
            {
                await GetResourceBookings().ConfigureAwait(false);
            });

            AdminNavigationCommand = new ExecuteOnceAsyncCommand((async () => await Admin_Clicked()));
            RoomInfoCommand = new ExecuteOnceAsyncCommand((async () => await RoomInfo_Clicked()));
            LogOffCommand = new ExecuteOnceAsyncCommand((async () => await Logout_Clicked()));
            CurrentMeetingCommand = new ExecuteOnceAsyncCommand((async () => await this.CurrentMeeting_Clicked()));
            ExtendMeetingCommand = new ExecuteOnceAsyncCommand((async () => await this.ExtendMeeting_Clicked()));
            SmartBookingCommand = new ExecuteOnceAsyncCommand((async () => await this.SmartBook_Clicked()));
            // This refresh command raises IsRefreshing around the booking load.
            // GetResourceBookings also sets and clears the flag, so it ends false on either
            // outcome.
            _refreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await GetResourceBookings().ConfigureAwait(false);
                IsRefreshing = false;
            });
        }
        #endregion

        /// <summary>
        /// Only the label strings are reloaded. BookingStatusText keeps the label it already holds
        /// until GetResourceBookings next sets it.
        /// </summary>
        void OnLanguageChanged()
        {
            CHECKOUT = MessageConstants.CheckOut_Upper;
            CHECKIN = MessageConstants.CheckIn_Upper;
            VIEWDETAILS = MessageConstants.ViewDetails_Upper;
        }

        #region Public Methods
        /// <summary>
        /// Loads the resource and the settings that later steps depend on, through five requests in
        /// a fixed order: resource info, capacity, feature icons, booking-rule settings, then
        /// property settings. Any exception goes to the catch and yields false, including a null
        /// response or a missing setting entry. Values already written to Shared.Instance before
        /// the failure stay in place.
        /// </summary>
        public async Task<bool> GetResourceDetail()
        {
            try
            {
                // The smart-book button stays disabled for the whole load and is re-enabled on
                // both exits.
                IsSmartBookButtonEnabled = false;
                IsBusy = true;
                string endUri = $"/api/ResourceOnlyInfo/{Shared.Instance.ResourceId}";
                var response = await _apiHelper.GetJsonAsync<Resource>(endUri);
                // A null response throws here, before Shared.Instance is written, and the method
                // returns false.
                Shared.Instance.IsAuth = response.IsRequireAuth;
                // An inactive resource gets the out-of-service flag and message, but loading
                // continues so its settings are still applied.
                if (response.IsActive)
                {
                    IsInActiveResource = false;
                    StatusMessage = MessageConstants.ResourceAvailable_Upper;
                }
                else
                {
                    IsInActiveResource = true;
                    StatusMessage = MessageConstants.Resource_Out_Of_Service;
                }

                // Capacity comes from a separate request keyed by the same resource id. Only the
                // first entry's MaxCapacity is used; a null or empty reply leaves the capacity
                // from the resource info unchanged.
                var requestModel = new ResourceIdRequestModel(new List<object>() { new ResourceGuestIdRequestModel(Shared.Instance.ResourceId) });
                var capacityResponse = await _apiHelper.PostJsonAsync<object, ResourceCapacityResponse>("/api/Resource/ResourceCapacity", requestModel);
                if (capacityResponse != null && capacityResponse.WorkspaceCapacityResponse != null && capacityResponse.WorkspaceCapacityResponse.Count > 0)
                {
                    response.Capacity = capacityResponse.WorkspaceCapacityResponse[0].MaxCapacity;
                }

                // Feature icons likewise come from the first returned resource. A null or empty
                // list keeps the icons from the resource info.
                var message = new FeatureIconRequestModel(new List<string>() { Shared.Instance.ResourceId }, "YOUR_CLIENT_APPLICATION_ID", "UTC");
                var featureIconResponse = await _apiHelper.PostJsonAsync<object, List<Resource>>("/api/Resource/FeatureIcon", message);
                if (featureIconResponse != null && featureIconResponse.Count > 0)
                {
                    response.FeatureIcons = featureIconResponse[0].FeatureIcons;
                }

                // Assigning through the property writes Shared.Instance.Resource and notifies the
                // view, after capacity and icons have been merged in.
                Resource = response;
                // The display name is saved in the application properties and broadcast as a
                // "DisplayName" message in two cases: when no name is stored yet, or when the
                // stored one differs. An unchanged name causes no save and no message.
                if (Resource != null && !string.IsNullOrWhiteSpace(Resource.DisplayName))
                {
                    // Treats a missing key or an empty stored value as no name. Example: stored
                    // "Room A" and server "Room B" take the first branch; nothing stored takes the
                    // second.
                    string resourceName = Application.Current.Properties.ContainsKey("ResourceDisplayName") && !string.IsNullOrEmpty(Application.Current.Properties["ResourceDisplayName"].ToString()) ? Application.Current.Properties["ResourceDisplayName"].ToString() : string.Empty;
                    if (!string.IsNullOrEmpty(resourceName) && resourceName != Resource.DisplayName)
                    {
                        Application.Current.Properties["ResourceDisplayName"] = Resource.DisplayName;
                        await Application.Current.SavePropertiesAsync();
                        MessagingCenter.Send(string.Empty, "DisplayName", Resource.DisplayName);
                    }
                    else if (string.IsNullOrEmpty(resourceName))
                    {
                        Application.Current.Properties["ResourceDisplayName"] = Resource.DisplayName;
                        await Application.Current.SavePropertiesAsync();
                        MessagingCenter.Send(string.Empty, "DisplayName", Resource.DisplayName);
                    }
                }

                var endPoint = "/api/BreSettings";
                var breRequest = new BreRequestModel(Resource.PropertyId, new List<string>() { "rdbOfficeHourBookingAllowed", "dtpickStart", "dtpickEnd", "txtOfficeExtentedHours" });
                // ConfigureAwait(false) lets the rest of this method, including the writes to
                // Resource and Shared.Instance, continue off the UI thread.
                List<BRESetting> breSettings = await _apiHelper.PostJsonAsync<object, List<BRESetting>>(endPoint, breRequest).ConfigureAwait(false);
                // Office-hour limits are applied only when booking inside office hours is not
                // allowed. If any of the four setting entries is missing, FirstOrDefault returns
                // null and reading Value throws. That exception is caught below, where IsBusy is
                // cleared.
                if (!Convert.ToBoolean(breSettings.FirstOrDefault(s => s.ControlId == "rdbOfficeHourBookingAllowed").Value))
                {
                    Resource.RestrictBookingInOfficeHrs = true;
                    // TimeSpan.Parse reads the stored time text, so a value such as 08:30 becomes
                    // eight hours thirty minutes. Text it cannot parse throws into the catch.
                    Resource.StartTime = TimeSpan.Parse(breSettings.FirstOrDefault(s => s.ControlId == "dtpickStart").Value);
                    Resource.EndTime = TimeSpan.Parse(breSettings.FirstOrDefault(s => s.ControlId == "dtpickEnd").Value);
                    Resource.ExtendedHrs = Convert.ToInt32(breSettings.FirstOrDefault(s => s.ControlId == "txtOfficeExtentedHours").Value);
                }
                var propertySettingEndPoint = "/api/PropertySetting";
                var propertySettingRequest = new ResourceIdRequestModel(Resource.PropertyId);
                List<BRESetting> breSettingsProp = await _apiHelper.PostJsonAsync<object, List<BRESetting>>(propertySettingEndPoint, propertySettingRequest).ConfigureAwait(false);
                // For each of these four ids, FirstOrDefault gives null when the id is absent and
                // reading Value then throws, so all four must be present. Convert.ToInt32 turns a
                // null value into 0.
                Shared.Instance.RefreshFrequencySeconds = Convert.ToInt32(breSettingsProp.FirstOrDefault(s => s.ControlId == "txtRefreshFrequency").Value);
                Shared.Instance.TimeSlotsMinute = Convert.ToInt32(breSettingsProp.FirstOrDefault(s => s.ControlId == "ddlTimeSlot").Value);
                Shared.Instance.SessionTimeOutMinute = Convert.ToInt32(breSettingsProp.FirstOrDefault(s => s.ControlId == "txtSessionTimeout").Value);
                // A timeout of 0 switches off no-show release, since GetResourceBookings calls
                // CheckNoShowMeeting only when this is above 0.
                Shared.Instance.AutoReleaseTimeoutMinute = Convert.ToInt32(breSettingsProp.FirstOrDefault(s => s.ControlId == "txtAutoReleaseTimeout").Value);
                // The date format is read only when the web app version is at least 8.3.0.0. A
                // version text that new Version cannot parse throws into the catch.
                if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                {
                    var currentVersion = new Version(Shared.Instance.WebAppVersion);
                    var newVersion = new Version("8.3.0.0");
                    if (currentVersion >= newVersion)
                    {
                        Shared.Instance.PanelDateFormat = breSettingsProp.FirstOrDefault(s => s.ControlId == "BrameVel_DateFormat").Value;
                    }
                }
                // The check-in window equals the auto-release timeout. Example: with 15, a current
                // booking starting at 10:00 shows the check-in label until 10:15. With 0, it shows
                // check-in for the whole booking unless the booking is in progress.
                Shared.Instance.DefaultCheckInEndMin = Shared.Instance.AutoReleaseTimeoutMinute;
                // The field list is read only when its id exists. A missing or empty value falls
                // back to the default list below.
                if (breSettingsProp.Any(s => s.ControlId == "lbxShowBookingField"))
                {
                    Shared.Instance.ShowBookingFields = breSettingsProp.FirstOrDefault(s => s.ControlId == "lbxShowBookingField").Value;
                }
                if (string.IsNullOrEmpty(Shared.Instance.ShowBookingFields))
                {
                    // Fields are matched by exact text. The trailing comma leaves an empty last
                    // element after splitting, which no Contains check matches.
                    Shared.Instance.ShowBookingFields = "Booking_Status,Organizer,Booking_Title,Meeting_Status,";
                }
                // Cleared first, so when the default-user option is false no user id is set and
                // GetResourceBookings skips no-show release.
                Shared.Instance.DefaultNoShowUserId = null;
                if (Convert.ToBoolean(breSettingsProp.FirstOrDefault(s => s.ControlId == "chkSelectDefaultUser").Value))
                {
                    // Keeps the text before the first '@'; a value with no '@' is kept whole.
                    Shared.Instance.DefaultNoShowUserId = breSettingsProp.FirstOrDefault(s => s.ControlId == "ddlSelectDefaultUser").Value.Split('@')[0];
                }
                // The same version test gates the "DateFormat" message, which is sent only after
                // all the property settings above have been read.
                if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                {
                    var currentVersion = new Version(Shared.Instance.WebAppVersion);
                    var newVersion = new Version("8.3.0.0");
                    if (currentVersion >= newVersion)
                    {
                        MessagingCenter.Send(string.Empty, "DateFormat", Shared.Instance.PanelDateFormat);
                    }
                }
                IsBusy = false;
                IsSmartBookButtonEnabled = true;
            }
            catch (Exception ex)
            {
                // Failures are reported, the busy flag is cleared and the smart-book button is
                // re-enabled so that the screen stays usable. The method returns false.
                Crashes.TrackError(ex);
                IsBusy = false;
                IsSmartBookButtonEnabled = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the bookings for the property's current day and may release overdue meetings.
        /// Then, on the main thread, it picks one of four header states: current meeting, set-up,
        /// breakdown or free. Returns false only when an exception is caught. A null response
        /// leaves the screen as it was and still returns true.
        /// </summary>
        public async Task<bool> GetResourceBookings()
        {
            try
            {
                IsSmartBookButtonEnabled = false;
                IsRefreshing = true;
                // These three flags are raised here and cleared on both exits.
                IsBusy = true;

                string timeZoneValue = string.Empty;

                // A time zone cached in Preferences saves two network calls. GetPropertyTimeZone
                // fills that cache on first use and returns an empty string if it fails.
                if (Preferences.ContainsKey("TimeZoneInfo") && !string.IsNullOrEmpty(Preferences.Get("TimeZoneInfo", "")))
                {
                    timeZoneValue = Preferences.Get("TimeZoneInfo", "");
                }
                else
                {
                    timeZoneValue = await GetPropertyTimeZone();
                }
                var propertyTime = DependencyService.Get<IDeviceInfoService>().GetLocalTime(DateTime.UtcNow, timeZoneValue);
                // Local midnight of the property's day, which the next step moves back by the
                // offset to the matching UTC instant. Example: at offset +05:30, midnight of the
                // 10th becomes 18:30 UTC on the 9th; at -04:00 it becomes 04:00 UTC on the 10th.
                var startDate = propertyTime.DateTime.Date;
                var utcOffset = propertyTime.Offset;

                //Resolve Date time issue
                startDate = startDate.Add(-utcOffset);

                string endUri = "/api/Booking/GetBookingsByResourceId";
                // The request starts at that UTC instant and passes 24 along with the resource id.
                var message = new ResourceDateRequestModel(startDate, 24, Shared.Instance.ResourceId);
                // ConfigureAwait(false) means the code below may run off the UI thread, so the
                // screen state is changed inside BeginInvokeOnMainThread.
                var response = await _apiHelper.PostJsonAsync<object, List<Booking>>(endUri, message).ConfigureAwait(false);
                if (response != null)
                {
                    // No-shows are released only when GetResourceDetail set a default no-show user
                    // and a positive auto-release timeout. CheckNoShowMeeting removes released
                    // meetings from response, so they drop out of everything below.
                    if (!string.IsNullOrWhiteSpace(Shared.Instance.DefaultNoShowUserId) && Shared.Instance.AutoReleaseTimeoutMinute > 0)
                    {
                        await CheckNoShowMeeting(response);
                    }

                    // One UTC instant is captured and reused by the filter and both main-thread
                    // blocks. Every decision in one refresh therefore uses the same time, even
                    // though the blocks run later.
                    var timeNow = DateTime.Now.ToUniversalTime();
                    // Keeps confirmed, future and in-progress bookings that have not ended; the
                    // three time tests reduce to "starts at or after now, or ends after now".
                    // Example at 09:30: 09:00-10:00 and 11:00-12:00 stay, while 08:00-09:00 goes.
                    // The result is ordered by start including set-up time.
                    Shared.Instance.Bookings = response.Where(b => (b.MeetingStatus == BookingStatus.Confirmed || b.MeetingStatus == BookingStatus.FutureBooking || b.MeetingStatus == BookingStatus.InProgress) && ((b.MeetingStatus == BookingStatus.InProgress && b.EndTime > timeNow) || b.StartTime >= timeNow || (b.StartTime < timeNow && b.EndTime > timeNow))).OrderBy(b => b.StartWithSetUpTime).ToList();

                    // Only queued here. This method's own code continues and can finish before
                    // these blocks run.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The current booking is the first one, in set-up-start order, whose
                        // start-to-end span contains now.
                        CurrentBooking = Shared.Instance.Bookings.FirstOrDefault(b => b.StartTime <= timeNow && b.EndTime > timeNow);
                        if (CurrentBooking != null)
                        {
                            CurrentBooking.IsCurrentMeeting = true;
                            Application.Current.Resources["HeaderBackgroundColor"] = Application.Current.Resources["BusyBackgroundColor"];
                            // In progress gives the check-out label. Otherwise a zero check-in
                            // window gives check-in, and so does a time within the window after
                            // start; anything later gives view-details. Example: start 10:00 with
                            // a 15-minute window gives check-in at 10:10 and view-details at
                            // 10:20.
                            BookingStatusText = CurrentBooking.MeetingStatus == BookingStatus.InProgress ? CHECKOUT : Shared.Instance.DefaultCheckInEndMin == 0 ? CHECKIN : timeNow <= CurrentBooking.StartTime.Add(new TimeSpan(0, Shared.Instance.DefaultCheckInEndMin, 0)) ? CHECKIN : VIEWDETAILS;
                            // LED output is driven only on Android. Every busy state passes 1 to
                            // the Crestron signal or calls AllRed; the free state passes 0 or
                            // calls AllGreen.
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.Crestron)
                                {
                                    var crestTouch = DependencyService.Get<ICrestLEDIntegration>();
                                    // The returned task is discarded, so this block does not wait
                                    // for the signal call or see its errors.
                                    _ = crestTouch.InitCrestonSignal(1);
                                }
                                else if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.IAdea)
                                {
                                    var ledManager = DependencyService.Get<ILEDManager>();
                                    ledManager.AllRed();
                                }
                                else
                                {
                                    var ledManager = DependencyService.Get<ILEDManager>();
                                    ledManager.AllRed();
                                }
                            }

                            // ShowBookingFields is still empty if GetResourceDetail threw before
                            // setting it, so the default list is applied here too.
                            if (string.IsNullOrEmpty(Shared.Instance.ShowBookingFields))
                            {
                                Shared.Instance.ShowBookingFields = "Booking_Status,Organizer,Booking_Title,Meeting_Status,";
                            }
                            string[] showBookingFields = Shared.Instance.ShowBookingFields.Split(',');
                            // These checks only ever switch a label on; a flag that is already
                            // true stays true.
                            if (showBookingFields.Contains("Organizer"))
                            {
                                CurrentBooking.LblHostVisible = true;
                            }
                            if (showBookingFields.Contains("Booking_Status"))
                            {
                                CurrentBooking.LblBookingStatusVisible = true;
                            }
                            // Raised again because the flags above change the booking object in
                            // place and the CurrentBooking setter is not called.
                            OnPropertyChanged(nameof(CurrentBooking));
                        }
                        else if (Shared.Instance.Bookings.Any(b => b.StartWithSetUpTime < timeNow && b.StartTime > timeNow))
                        {
                            // Set-up state: no booking contains now, but one has passed its set-up
                            // start and not yet its start. Example at 09:50: a booking with set-up
                            // from 09:45 and start at 10:00 matches, and its title becomes the
                            // sub-status.
                            Application.Current.Resources["HeaderBackgroundColor"] = Application.Current.Resources["BusyBackgroundColor"];
                            SubStatusMessage = Shared.Instance.Bookings.First(b => b.StartWithSetUpTime < timeNow && b.StartTime > timeNow).Title;
                            StatusMessage = MessageConstants.Resource_SetupInProgress;

                            if (Device.RuntimePlatform == Device.Android)
                            {
                                if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.Crestron)
                                {
                                    var crestTouch = DependencyService.Get<ICrestLEDIntegration>();
                                    _ = crestTouch.InitCrestonSignal(1);
                                }
                                else if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.IAdea)
                                {
                                    var ledManager = DependencyService.Get<ILEDManager>();
                                    ledManager.AllRed();
                                }
                                else
                                {
                                    var ledManager = DependencyService.Get<ILEDManager>();
                                    ledManager.AllRed();
                                }
                            }
                        }
                        else if (response.Any(b => b.EndTime < timeNow && b.FinishWithBreakDownTime > timeNow))
                        {
                            // Breakdown searches response rather than the filtered list, because a
                            // booking whose end has passed was dropped by the filter. Example at
                            // 10:05: a booking that ended at 10:00 with breakdown until 10:15
                            // matches.
                            Application.Current.Resources["HeaderBackgroundColor"] = Application.Current.Resources["BusyBackgroundColor"];
                            SubStatusMessage = response.First(b => b.EndTime < timeNow && b.FinishWithBreakDownTime > timeNow).Title;
                            StatusMessage = MessageConstants.Resource_BreakdownInProgress;

                            if (Device.RuntimePlatform == Device.Android)
                            {
                                if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.Crestron)
                                {
                                    var crestTouch = DependencyService.Get<ICrestLEDIntegration>();
                                    _ = crestTouch.InitCrestonSignal(1);
                                }
                                else if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.IAdea)
                                {
                                    var ledManager = DependencyService.Get<ILEDManager>();
                                    ledManager.AllRed();
                                }
                                else
                                {
                                    var ledManager = DependencyService.Get<ILEDManager>();
                                    ledManager.AllRed();
                                }
                            }
                        }
                        else
                        {
                            // Free state, which is also what shows when the filtered list is empty
                            // and no breakdown is running.
                            Application.Current.Resources["HeaderBackgroundColor"] = Application.Current.Resources["FreeBackgroundColor"];
                            SubStatusMessage = null;
                            StatusMessage = MessageConstants.ResourceAvailable_Upper;

                            if (Device.RuntimePlatform == Device.Android)
                            {
                                if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.Crestron)
                                {
                                    var crestTouch = DependencyService.Get<ICrestLEDIntegration>();
                                    _ = crestTouch.InitCrestonSignal(0);
                                }
                                else if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.IAdea)
                                {
                                    var ledManager = DependencyService.Get<ILEDManager>();
                                    ledManager.AllGreen();
                                }
                                else
                                {
                                    var ledManager = DependencyService.Get<ILEDManager>();
                                    ledManager.AllGreen();
                                }
                            }
                        }
                    });

                    // Queued after the block above, so it reads the CurrentBooking that block
                    // chose and lists the remaining bookings.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Bookings = new List<Booking>();
                        // Reference comparison against CurrentBooking. With no current booking,
                        // every filtered booking is listed.
                        foreach (var item in Shared.Instance.Bookings.Where(b => b != CurrentBooking))
                        {
                            if (string.IsNullOrEmpty(Shared.Instance.ShowBookingFields))
                            {
                                Shared.Instance.ShowBookingFields = "Booking_Status,Organizer,Booking_Title,Meeting_Status,";
                            }
                            string[] showBookingFields = Shared.Instance.ShowBookingFields.Split(',');
                            // When titles are hidden, Title is overwritten on the shared booking
                            // object itself, so Shared.Instance.Bookings holds the replaced title
                            // too.
                            if (!showBookingFields.Contains("Booking_Title"))
                            {
                                item.Title = MessageConstants.MeetingRoomBooked;
                            }
                            if (showBookingFields.Contains("Organizer"))
                            {
                                item.LblHostVisible = true;
                            }
                            if (showBookingFields.Contains("Booking_Status"))
                            {
                                item.LblBookingStatusVisible = true;
                            }
                            Bookings.Add(item);
                            OnPropertyChanged(nameof(Bookings));
                        }
                        // Setting Bookings to null and then back raises two changes with different
                        // values, so bindings reload the whole list.
                        var bookingList = Bookings;

                        Bookings = null;
                        Bookings = bookingList;
                    });
                }
                // The catch below makes the same resets when an exception is thrown above.
                IsRefreshing = false;
                // These resets run as soon as the blocks are queued, so busy and refreshing can
                // clear before the main thread has applied the new state.
                IsBusy = false;
                IsSmartBookButtonEnabled = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                IsRefreshing = false;
                IsBusy = false;
                IsSmartBookButtonEnabled = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up the configured resource's property and then that property's time zone text, and
        /// stores it in Preferences under the key GetResourceBookings checks. Returns an empty
        /// string when either response is empty or a request throws. On failure it clears IsBusy
        /// but leaves IsSmartBookButtonEnabled to its caller.
        /// </summary>
        private async Task<string> GetPropertyTimeZone()
        {
            string timeZoneValue = string.Empty;
            try
            {
                string endUri = $"/api/ResourceOnlyInfo/{Shared.Instance.ResourceId}";
                var response = await _apiHelper.GetJsonAsync<Resource>(endUri);

                if (response != null)
                {
                    var propertyEndPoint = $"/api/PropertyInfo/{response.PropertyId}";
                    var propertyInforesponse = await _apiHelper.GetJsonAsync<List<PropertyInfoModel>>(propertyEndPoint);

                    if (propertyInforesponse != null && propertyInforesponse.Any())
                    {
                        // Only the first property entry is used.
                        PropertyInfoModel propertyDetails = propertyInforesponse.FirstOrDefault();

                        if (propertyDetails != null)
                        {
                            Preferences.Set("TimeZoneInfo", propertyDetails.TimeZoneGMT);
                            timeZoneValue = propertyDetails.TimeZoneGMT;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                Crashes.TrackError(ex);
            }
            return timeZoneValue;
        }

        /// <summary>
        /// Loads the mobile settings list and keeps it in Shared.Instance.AppSettingsList. When the
        /// web app version is known, it also writes panel appearance and default status values into
        /// Application.Current.Properties. Returns true whenever the list arrives, even if no
        /// version is set and nothing is written. A missing setting id throws on Value and returns
        /// false, after the list has already been stored.
        /// </summary>
        public async Task<bool> GetAppSettings()
        {
            try
            {
                // Set before the request and not changed on any path of this method.
                MessageText = MessageConstants.API_Internet_Error;

                IsBusy = true;
                var endpointName = "/api/Setting/GetMobileSetting";
                var message = new AppSettingRequestModel("YOUR_CLIENT_APPLICATION_ID");
                // ConfigureAwait(false) lets the property writes and flag changes below continue
                // off the UI thread.
                var settingList = await _apiHelper.PostJsonAsync<object, List<AppSettings>>(endpointName, message).ConfigureAwait(false);
                if (settingList != null)
                {
                    Shared.Instance.AppSettingsList = settingList;

                    // With no web app version, neither the newer nor the older branch runs.
                    if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                    {
                        var currentVersion = new Version(Shared.Instance.WebAppVersion);
                        var newVersion = new Version("8.3.0.0");
                        if (currentVersion >= newVersion)
                        {
                            // Each of these ids must be present, or reading Value throws into the
                            // catch.
                            Application.Current.Properties["PanelAvailableColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_AvailableColor").Value;
                            Application.Current.Properties["PanelOccupiedColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_OccupiedColor").Value;
                            Application.Current.Properties["PanelBackground1Colour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_Background1Color").Value;
                            Application.Current.Properties["PanelBackground2Colour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_Background2Color").Value;
                            Application.Current.Properties["PanelButtonColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_ButtonBackgroundColor").Value;
                            Application.Current.Properties["PanelButtonTextColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_ButtonTextColor").Value;
                            Application.Current.Properties["PanelMainbodyTextColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_MainBodyTextColor").Value;
                            Application.Current.Properties["PanelTopPanelTextColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_TopPanelTextColor").Value;
                            Application.Current.Properties["PanelDefaultCompanyLogo"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_DefaultCompanyLogo").Value;
                            Application.Current.Properties["PanelDisplayQRcode"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_DisplayQRcode").Value;
                            Application.Current.Properties["PanelQRcodePlacement"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_QRCodePlacement").Value;
                            Application.Current.Properties["PanelShowCheckInCheckOutExtendButtons"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_ShowCheckInCheckOutExtendButtons").Value;

                            string defaultStatus = AppSettingHelper.GetGlobalSettingValueByKey("ddlBrameVelDefaultStatus");
                            string defaultRequireAuthStatus = AppSettingHelper.GetGlobalSettingValueByKey("ddlBrameVelDefaultRequireAuthStatus");

                            // An empty or null helper result is stored as an empty string, so both
                            // keys always exist after this branch.
                            Application.Current.Properties["BrameVelDefaultBookingStatus"] = !string.IsNullOrEmpty(defaultStatus) ? defaultStatus : string.Empty;
                            Application.Current.Properties["BrameVelDefaultRequireAuthStatus"] = !string.IsNullOrEmpty(defaultRequireAuthStatus) ? defaultRequireAuthStatus : string.Empty;

                            Application.Current.Properties["ClientLogoUrl"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_DefaultCompanyLogo").Value;
                            Shared.Instance.DefaultCheckInStartMin = 0;
                            // This branch saves the properties to storage before sending
                            // "UpdateValues". The older-version branch below changes them only in
                            // memory.
                            await Application.Current.SavePropertiesAsync();
                            MessagingCenter.Send(string.Empty, "UpdateValues", "Values");
                            IsBusy = false;
                            // A blank ResourceId shows the no-resource message instead of the
                            // meeting layout and leaves the smart-book button as it was.
                            if (!string.IsNullOrWhiteSpace(Shared.Instance.ResourceId))
                            {
                                IsNoCOnfigMessageVisible = false;
                                IsSmartBookButtonEnabled = true;
                                IsMeetingLayoutVisible = true;
                            }
                            else
                            {
                                IsNoCOnfigMessageVisible = true;
                                NoConfigMessage = MessageConstants.Admin_NoResource_Configured;
                            }
                            new Default();
                        }
                        else
                        {
                            // Older versions take only the logo and theme colour, from
                            // MobileGlobal ids.
                            Application.Current.Properties["ClientLogoUrl"] = settingList.FirstOrDefault(s => s.ControlId == "MobileGlobal_DefaultCompanyLogo").Value;
                            Application.Current.Properties["ClientBackGroundColor"] = settingList.FirstOrDefault(s => s.ControlId == "MobileGlobal_DefaultThemeColour").Value;
                            Shared.Instance.DefaultCheckInStartMin = 0;

                            string defaultStatus = AppSettingHelper.GetGlobalSettingValueByKey("ddlBrameVelDefaultStatus");
                            string defaultRequireAuthStatus = AppSettingHelper.GetGlobalSettingValueByKey("ddlBrameVelDefaultRequireAuthStatus");

                            Application.Current.Properties["BrameVelDefaultBookingStatus"] = !string.IsNullOrEmpty(defaultStatus) ? defaultStatus : string.Empty;
                            Application.Current.Properties["BrameVelDefaultRequireAuthStatus"] = !string.IsNullOrEmpty(defaultRequireAuthStatus) ? defaultRequireAuthStatus : string.Empty;

                            IsBusy = false;
                            if (!string.IsNullOrWhiteSpace(Shared.Instance.ResourceId))
                            {
                                IsNoCOnfigMessageVisible = false;
                                IsSmartBookButtonEnabled = true;
                                IsMeetingLayoutVisible = true;
                            }
                            else
                            {
                                IsNoCOnfigMessageVisible = true;
                                NoConfigMessage = MessageConstants.Admin_NoResource_Configured;
                            }
                        }
                    }
                }
                IsBusy = false;
                return settingList != null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                IsBusy = false;
                return false;
            }
        }

        /// <summary>
        /// Same request, list storage and return rule as GetAppSettings, with three differences.
        /// The newer branch constructs Default before sending "UpdateValues". The older branch
        /// writes fixed available and occupied colours. The older branch also saves the properties.
        /// </summary>
        public async Task<bool> GetAppSettingsRefresh()
        {
            try
            {
                MessageText = MessageConstants.API_Internet_Error;

                IsBusy = true;
                var endpointName = "/api/Setting/GetMobileSetting";
                var message = new AppSettingRequestModel("YOUR_CLIENT_APPLICATION_ID");
                var settingList = await _apiHelper.PostJsonAsync<object, List<AppSettings>>(endpointName, message).ConfigureAwait(false);
                if (settingList != null)
                {
                    Shared.Instance.AppSettingsList = settingList;
                    if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                    {
                        var currentVersion = new Version(Shared.Instance.WebAppVersion);
                        var newVersion = new Version("8.3.0.0");
                        if (currentVersion >= newVersion)
                        {
                            Application.Current.Properties["PanelAvailableColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_AvailableColor").Value;
                            Application.Current.Properties["PanelOccupiedColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_OccupiedColor").Value;
                            Application.Current.Properties["PanelBackground1Colour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_Background1Color").Value;
                            Application.Current.Properties["PanelBackground2Colour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_Background2Color").Value;
                            Application.Current.Properties["PanelButtonColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_ButtonBackgroundColor").Value;
                            Application.Current.Properties["PanelButtonTextColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_ButtonTextColor").Value;
                            Application.Current.Properties["PanelMainbodyTextColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_MainBodyTextColor").Value;
                            Application.Current.Properties["PanelTopPanelTextColour"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_TopPanelTextColor").Value;
                            Application.Current.Properties["PanelDefaultCompanyLogo"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_DefaultCompanyLogo").Value;
                            Application.Current.Properties["PanelDisplayQRcode"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_DisplayQRcode").Value;
                            Application.Current.Properties["PanelQRcodePlacement"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_QRCodePlacement").Value;
                            Application.Current.Properties["PanelShowCheckInCheckOutExtendButtons"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_ShowCheckInCheckOutExtendButtons").Value;

                            string defaultStatus = AppSettingHelper.GetGlobalSettingValueByKey("ddlBrameVelDefaultStatus");
                            string defaultRequireAuthStatus = AppSettingHelper.GetGlobalSettingValueByKey("ddlBrameVelDefaultRequireAuthStatus");

                            Application.Current.Properties["BrameVelDefaultBookingStatus"] = !string.IsNullOrEmpty(defaultStatus) ? defaultStatus : string.Empty;
                            Application.Current.Properties["BrameVelDefaultRequireAuthStatus"] = !string.IsNullOrEmpty(defaultRequireAuthStatus) ? defaultRequireAuthStatus : string.Empty;


                            Application.Current.Properties["ClientLogoUrl"] = settingList.FirstOrDefault(s => s.ControlId == "BrameVel_DefaultCompanyLogo").Value;
                            Shared.Instance.DefaultCheckInStartMin = 0;
                            await Application.Current.SavePropertiesAsync();
                            new Default();
                            MessagingCenter.Send(string.Empty, "UpdateValues", "Values");
                            IsBusy = false;
                            if (!string.IsNullOrWhiteSpace(Shared.Instance.ResourceId))
                            {
                                IsNoCOnfigMessageVisible = false;
                                IsSmartBookButtonEnabled = true;
                                IsMeetingLayoutVisible = true;
                            }
                            else
                            {
                                IsNoCOnfigMessageVisible = true;
                                NoConfigMessage = MessageConstants.Admin_NoResource_Configured;
                            }
                        }
                        else
                        {
                            // Both colour keys get fixed values on this path, so they exist even
                            // when no newer-version settings have been written.
                            Application.Current.Properties["PanelAvailableColour"] = "#60e546";
                            Application.Current.Properties["PanelOccupiedColour"] = "#ff3333";

                            Application.Current.Properties["ClientLogoUrl"] = settingList.FirstOrDefault(s => s.ControlId == "MobileGlobal_DefaultCompanyLogo").Value;
                            Application.Current.Properties["ClientBackGroundColor"] = settingList.FirstOrDefault(s => s.ControlId == "MobileGlobal_DefaultThemeColour").Value;
                            Shared.Instance.DefaultCheckInStartMin = 0;

                            string defaultStatus = AppSettingHelper.GetGlobalSettingValueByKey("ddlBrameVelDefaultStatus");
                            string defaultRequireAuthStatus = AppSettingHelper.GetGlobalSettingValueByKey("ddlBrameVelDefaultRequireAuthStatus");

                            Application.Current.Properties["BrameVelDefaultBookingStatus"] = !string.IsNullOrEmpty(defaultStatus) ? defaultStatus : string.Empty;
                            Application.Current.Properties["BrameVelDefaultRequireAuthStatus"] = !string.IsNullOrEmpty(defaultRequireAuthStatus) ? defaultRequireAuthStatus : string.Empty;

                            // Saved here as well, unlike the matching branch of GetAppSettings.
                            await Application.Current.SavePropertiesAsync();
                            IsBusy = false;
                            if (!string.IsNullOrWhiteSpace(Shared.Instance.ResourceId))
                            {
                                IsNoCOnfigMessageVisible = false;
                                IsSmartBookButtonEnabled = true;
                                IsMeetingLayoutVisible = true;
                            }
                            else
                            {
                                IsNoCOnfigMessageVisible = true;
                                NoConfigMessage = MessageConstants.Admin_NoResource_Configured;
                            }
                        }
                    }
                }
                IsBusy = false;
                return settingList != null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                IsBusy = false;
                return false;
            }
        }

        /// <summary>
        /// Fetches the user for Shared.Instance.DefaultUserId, lets it book and cancel, marks it as
        /// the default and makes it the current user. Returns true even when no user comes back.
        /// Request exceptions are not caught here and reach the caller.
        /// </summary>
        public async Task<bool> GetUserDetail(string userId)
        {
            var message = new UserRequestModel(Shared.Instance.DefaultUserId);
            var response = await _apiHelper.PostJsonAsync<object, List<User>>("/api/AppUserDetail", message).ConfigureAwait(false);
            if (response != null && response.Count > 0)
            {
                Shared.Instance.DefaultUser = response[0];
                Shared.Instance.DefaultUser.CanBook = true;
                Shared.Instance.DefaultUser.CanCancel = true;
                Shared.Instance.DefaultUser.IsDefaultUser = true;
                // Afterwards the current and default user are the same object, which
                // EnableAutoLogOff restores after a timeout.
                Shared.Instance.User = Shared.Instance.DefaultUser;
            }
            return true;
        }

        /// <summary>
        /// Marks overdue confirmed meetings as no-shows on the server and removes them from the
        /// list the caller passed in. A meeting is overdue when its start plus
        /// AutoReleaseTimeoutMinute is before now and it is not a dependent booking. Example with a
        /// 10-minute timeout: a 09:00 meeting is released at 09:11 but not at 09:10.
        /// </summary>
        private async Task<bool> CheckNoShowMeeting(List<Booking> bookings)
        {
            try
            {
                var timeNow = DateTime.Now.ToUniversalTime();
                // ToList copies the matches first, so removing from bookings inside the loop does
                // not disturb this enumeration.
                var noShowMeetings = bookings.Where(b => b.MeetingStatus == BookingStatus.Confirmed && (b.StartTime.AddMinutes(Shared.Instance.AutoReleaseTimeoutMinute) < timeNow && (!b.IsDependentBooking.HasValue || !b.IsDependentBooking.Value))).ToList();
                foreach (var noShowMeeting in noShowMeetings)
                {
                    var message = new BookingRequestModel(noShowMeeting.BookingItemId, Shared.Instance.DefaultNoShowUserId, "YOUR_CLIENT_APPLICATION_ID");
                    // A booking is removed only after its request returns. If a request throws,
                    // the loop stops, that booking and the later ones stay in the list, and the
                    // exception is swallowed below.
                    await _apiHelper.PostJsonAsync<object>("/api/Booking/NoShow", message).ConfigureAwait(false);
                    bookings.Remove(noShowMeeting);
                }
            }
            catch (Exception)
            {
            }
            // The result is true on every path, including after a swallowed exception.
            return true;
        }

        #endregion

        #region handles
        /// <summary>
        /// Restarts the session timer, then opens login first unless the current user is an
        /// administrator other than the default user. Such an administrator goes straight to
        /// settings.
        /// </summary>
        private async Task Admin_Clicked()
        {
            enableAutoLogoff?.Stop();
            // TimeSpan(days, hours, minutes, seconds) puts SessionTimeOutMinute in the minutes
            // slot, so 5 gives a five-minute timer and 0 a zero span.
            enableAutoLogoff = new ExtendedTimer(new TimeSpan(0, 0, (Shared.Instance.SessionTimeOutMinute), 0), EnableAutoLogOff, false);
            enableAutoLogoff.Start();
            if ((Shared.Instance.User == null || Shared.Instance.User.AppUserId == Shared.Instance.DefaultUserId || !Shared.Instance.User.IsAdmin))
            {
                await Application.Current.MainPage.Navigation.PushAsync(new Login(PageEnum.Settings));
            }
            else
                await Application.Current.MainPage.Navigation.PushAsync(new Settings());
        }

        /// <summary>
        /// Timer callback: restores the default user and returns to the root page. The pop is not
        /// awaited, so this returns before navigation finishes.
        /// </summary>
        public void EnableAutoLogOff()
        {
            Shared.Instance.User = Shared.Instance.DefaultUser;
            Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        private async Task RoomInfo_Clicked()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new ResourceDetails());
        }

        /// <summary>
        /// PageHelper.LogOut runs only when the user confirms with the OK button.
        /// </summary>
        private async Task Logout_Clicked()
        {
            var alert = await Application.Current.MainPage.DisplayAlert(MessageConstants.Alert_Heading, MessageConstants.Logout_Confirmation, MessageConstants.Alert_OK, MessageConstants.Alert_Cancel);
            if (alert)
            {
                PageHelper.LogOut();
            }
        }

        /// <summary>
        /// Checks the server first and returns silently if the base class reports a network error.
        /// A dependent booking shows an alert instead of opening. Any other current booking
        /// restarts the session timer and opens its details.
        /// </summary>
        private async Task CurrentMeeting_Clicked()
        {
            await CheckServerStatus(Shared.Instance.ApiUrl);
            if (IsNetworkErrorVisible)
                return;
            if (CurrentBooking != null)
            {
                if (CurrentBooking.IsDependentBooking.HasValue && CurrentBooking.IsDependentBooking.Value)
                {
                    await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Booking_Dependent_booking, MessageConstants.Alert_OK);
                }
                else
                {
                    enableAutoLogoff?.Stop();
                    enableAutoLogoff = new ExtendedTimer(new TimeSpan(0, 0, (Shared.Instance.SessionTimeOutMinute), 0), EnableAutoLogOff, false);
                    enableAutoLogoff.Start();
                    await OpenBookingDetail(CurrentBooking.BookingId);
                }
            }
        }

        /// <summary>
        /// Same checks and timer restart as CurrentMeeting_Clicked, but opens the details with
        /// CallerAction.Extend.
        /// </summary>
        private async Task ExtendMeeting_Clicked()
        {
            await CheckServerStatus(Shared.Instance.ApiUrl);
            if (IsNetworkErrorVisible)
                return;
            if (CurrentBooking != null)
            {
                if (CurrentBooking.IsDependentBooking.HasValue && CurrentBooking.IsDependentBooking.Value)
                {
                    await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Booking_Dependent_booking, MessageConstants.Alert_OK);
                }
                else
                {
                    enableAutoLogoff?.Stop();
                    enableAutoLogoff = new ExtendedTimer(new TimeSpan(0, 0, (Shared.Instance.SessionTimeOutMinute), 0), EnableAutoLogOff, false);
                    enableAutoLogoff.Start();
                    await OpenBookingDetail(CurrentBooking.BookingId, CallerAction.Extend);
                }
            }
        }

        /// <summary>
        /// Without a current user, the login page receives PageEnum.RoomDetail with the same
        /// booking id and action. Otherwise the details page opens directly.
        /// </summary>
        public async Task OpenBookingDetail(string bookingId, CallerAction fromAction = CallerAction.None)
        {
            if (Shared.Instance.User == null)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new Login(PageEnum.RoomDetail, bookingId, fromAction));
            }
            else
            {
                await Application.Current.MainPage.Navigation.PushAsync(new BookingDetails(bookingId, fromAction));
            }
        }

        /// <summary>
        /// Checks the server, then restarts the session timer even when login is still needed, so
        /// the login page is timed as well. Opens login or the booking page.
        /// </summary>
        private async Task SmartBook_Clicked()
        {
            await CheckServerStatus(Shared.Instance.ApiUrl);
            if (IsNetworkErrorVisible)
                return;
            try
            {
                enableAutoLogoff?.Stop();
                enableAutoLogoff = new ExtendedTimer(new TimeSpan(0, 0, (Shared.Instance.SessionTimeOutMinute), 0), EnableAutoLogOff, false);
                enableAutoLogoff.Start();
                if (Shared.Instance.User == null)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new Login(PageEnum.SmartBooking));
                    return;
                }
                // The booking page is pushed from a main-thread callback, and this method returns
                // without waiting for that push.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ResourceBooking());
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        #endregion
    }
}
