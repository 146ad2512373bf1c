/*
 * A process-wide singleton holds app state that is shared across screens: the current resource,
 * bookings and user, the settings, status and language lists, and panel defaults. Resource,
 * Bookings and User raise PropertyChanged on assignment so that bound views refresh. ApiUrl,
 * ResourceId and DefaultUserId are backed by Xamarin.Forms Application.Current.Properties. Their
 * setters write the key, start an asynchronous save and clear the in-memory copy, and their
 * getters reload it from Properties when it is empty. Access goes through Instance.
 */
using BrameVel.Models.ResourceDetail;
using BrameVel.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using BrameVel.Models.Booking;

namespace BrameVel.Models
{
    /// <summary>
    /// Inherits BaseViewModel but declares its own PropertyChanged event and OnPropertyChanged,
    /// which the notifying properties here call.
    /// </summary>
    public class Shared : BaseViewModel, INotifyPropertyChanged
    {
        public string Token { get; set; }

        private Resource _resource;

        public Resource Resource
        {
            get { return _resource; }
            set
            {
                _resource = value;
                OnPropertyChanged("Resource");
            }
        }


        private List<Booking.Booking> _bookings;

        public List<Booking.Booking> Bookings
        {
            get { return _bookings; }
            set
            {
                _bookings = value;
                OnPropertyChanged("Bookings");
            }
        }

        private User _user { get; set; }
        public User User
        {
            get { return _user; }
            set
            {
                _user = value;
                OnPropertyChanged("User");
            }
        }

        public bool IsExceptionOccured { get; set; }

        public int DefaultCheckInStartMin { get; set; }

        public int DefaultCheckInEndMin { get; set; }

        public string DefaultNoShowUserId { get; set; }


        public bool IsInternetConnectedMsgDisplayed = false;

        /// <summary>
        /// Flag to check if used initial load after app start 
        /// </summary>
        public bool IsFirstLoad { get; set; }


        /// <summary>
        /// Marked volatile so a thread reading it outside the lock in Instance sees the instance
        /// assigned by another thread; syncRoot is the lock object.
        /// </summary>
        private static volatile Shared instance = null;
        private static object syncRoot = new object();

        /// <summary>
        /// End time used for Book/Extended button      
        /// </summary>
        public DateTime EndTime { get; set; }


        private string _apiUrl { get; set; }
        public string ApiUrl
        {
            get
            {
                // The cache is refilled only when it is null or whitespace and the stored
                // "ApiBaseUrl" converts to a non-empty string; otherwise the cache, possibly null,
                // is returned as is.
                if ((string.IsNullOrWhiteSpace(_apiUrl))
                    && Application.Current.Properties.ContainsKey("ApiBaseUrl")
                    && !string.IsNullOrEmpty(Convert.ToString(Xamarin.Forms.Application.Current.Properties["ApiBaseUrl"])))
                {
                    _apiUrl = Convert.ToString(Xamarin.Forms.Application.Current.Properties["ApiBaseUrl"]);
                }

                return _apiUrl;
            }
            set
            {
                // Writes to Application.Current.Properties first so the getter's reload finds the
                // new value; SavePreferences is not awaited, so the setter returns before the save
                // finishes.
                Application.Current.Properties["ApiBaseUrl"] = value;

                this.SavePreferences();

                // Setting null or "" stores it, and the next get then returns null, because
                // Convert.ToString gives an empty string and the reload condition fails.
                _apiUrl = null;//local var, invalidated on ApiUrl::set, this line forces refetch from Application Properties
            }
        }

        public string IsOrganizerSelcted { get; set; }

        public string IsTitleSelcted { get; set; }

        public string IsBookingStatusSelcted { get; set; }

        /// <summary>
        /// Contains  field names(comma separated) to show/hide in booking/extend utility pop-up.
        /// </summary>
        public string ShowBookingFields { get; set; }

        /// <summary>
        /// Defaults in the unit each name gives: a 30-second refresh, a 120-minute session and a
        /// 15-minute auto-release.
        /// </summary>
        public int RefreshFrequencySeconds { get; set; } = 30;

        public int SessionTimeOutMinute { get; set; } = 120;
        public int AutoReleaseTimeoutMinute { get; set; } = 15;


        public int TimeSlotsMinute { get; set; } = 15;


        public int SettingRefreshHrs { get; set; } = 12;

        public string PanelDateFormat { get; set; } = "dd MMM, yyyy";

        /// <summary>
        /// This is a token used at the end of calls from the panel that enables us to identify the request is from the panel app and not WebApp
        /// </summary>
        public string NeatPadString { get; set; } = "NF19A1";

        public string WebAppVersion { get; internal set; }

        public bool IsBaseVersionEqualOrGreater_V8 { get; set; }

        public LEDIntegrationType LEDIntegrationType { get; set; }


        private string _resourceId { get; set; }
        /// <summary>
        /// Follows the same cached write-through pattern as ApiUrl, keyed "UniqueResourceId".
        /// </summary>
        public string ResourceId
        {
            get
            {
                if ((string.IsNullOrWhiteSpace(_resourceId))
                    && Application.Current.Properties.ContainsKey("UniqueResourceId")
                    && !string.IsNullOrEmpty(Convert.ToString(Xamarin.Forms.Application.Current.Properties["UniqueResourceId"])))
                {
                    _resourceId = Convert.ToString(Xamarin.Forms.Application.Current.Properties["UniqueResourceId"]);
                }

                return _resourceId;
            }
            set
            {
                Application.Current.Properties["UniqueResourceId"] = value;

                this.SavePreferences();

                _resourceId = null;//local var, invalidated on ResourceId::set, this line forces refetch from Application Properties
            }
        }

        public User DefaultUser { get; set; }

        private string _defaultUserId { get; set; }
        /// <summary>
        /// Follows the same pattern under the key "DefaultUserId"; DefaultUser above is stored
        /// separately, and this setter does not update it.
        /// </summary>
        public string DefaultUserId
        {
            get
            {
                if ((string.IsNullOrWhiteSpace(_defaultUserId))
                    && Application.Current.Properties.ContainsKey("DefaultUserId")
                    && !string.IsNullOrEmpty(Convert.ToString(Xamarin.Forms.Application.Current.Properties["DefaultUserId"])))
                {
                    _defaultUserId = Convert.ToString(Xamarin.Forms.Application.Current.Properties["DefaultUserId"]);
                }

                return _defaultUserId;
            }
            set
            {
                Application.Current.Properties["DefaultUserId"] = value;

                this.SavePreferences();

                _defaultUserId = null;//local var, invalidated on DefaultUserId::set, this line forces refetch from Application Properties
            }
        }

        /// <summary>
        /// Starts as an empty list, so callers can enumerate it before it is filled;
        /// AppSettingsList and LanguageList start null.
        /// </summary>
        public List<BookingStatusModel> BookingStatusList { get; set; } = new List<BookingStatusModel>();


        /// <summary>
        /// Private constructor, so code outside the class gets the object only through Instance.
        /// </summary>
        Shared() { }

        /// <summary>
        /// Starts SavePropertiesAsync without returning a task, so callers continue before the
        /// properties are persisted.
        /// </summary>
        private async void SavePreferences()
        {
            await Xamarin.Forms.Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists,
        /// and the second test inside the lock stops two threads that both saw null from each
        /// creating one.
        /// </summary>
        public static Shared Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Shared();
                    }
                }

                return instance;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public List<AppSettings> AppSettingsList { get; set; }

        public List<LangugeModel> LanguageList { get; set; }

        public bool IsCompatibilityNotSupported { get; set; }

        public bool IsCompatibilityError { get; set; }

        public bool IsAdminApiURLConnectionFailed { get; set; }

        public bool IsInCorrectURLConnectionFailed { get; set; }

        public bool IsAuth { get; set; } = false;
    }
}
