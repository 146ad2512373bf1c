/*
 * Holds the busy, message and network-error state that pages bind to, and raises PropertyChanged
 * for each change. It also makes shared server calls through _apiHelper and leaves their results
 * in Shared.Instance or Application.Current.Properties for other code to read. Each server call
 * sets IsBusy to true before awaiting and back to false afterwards. SignIn stores the role and
 * primary property ids that GetUserRoles later reads to set the signed-in user's book, cancel and
 * admin flags, so GetUserRoles only sends non-empty ids after a successful SignIn.
 * GetWebAppVersion and GetBookingItemStatus catch any exception and report it to App Center
 * Crashes instead of passing it on.
 */
namespace BrameVel.ViewModels
{
    using Microsoft.AppCenter.Crashes;
    using BrameVel.Models;
    using BrameVel.Services;
    using BrameVel.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using static BrameVel.Utilities.GeneralConstants;
    using Version = System.Version;

    public class BaseViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private string currentPage;
        /// <summary>
        /// Not assigned in this class, and the server methods below use it without a null check, so
        /// it needs a value before any of them runs.
        /// </summary>
        protected IApiHelper _apiHelper;

        public string CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value; OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set by GetWebAppVersion from the server's reported version string.
        /// </summary>
        public Version Currentversion { get; set; }

        /// <summary>
        /// Built from the WebAppVersion_V8 constant, which is imported statically from
        /// GeneralConstants, and compared against Currentversion.
        /// </summary>
        public Version BaseVersion_V8 { get; set; }

        private bool isBusy;
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                // IsReady is derived from isBusy and has no setter of its own, so its change is
                // raised here as well.
                OnPropertyChanged(nameof(IsBusy));
                OnPropertyChanged(nameof(IsReady));
            }
        }

        public bool IsReady
        {
            get
            {
                return !isBusy;
            }
        }

        private string _customeMessage;
        public string CustomeMessage
        {
            get
            {
                return _customeMessage;
            }
            set
            {
                _customeMessage = value;
                OnPropertyChanged(nameof(CustomeMessage));
            }
        }

        private string _warningMessage;

        public string WarningMessage
        {
            get
            {
                return _warningMessage;
            }
            set
            {
                _warningMessage = value;
                OnPropertyChanged(nameof(WarningMessage));
            }
        }
        private string _resourceTypeLabel;
        public string ResourceTypeLabel
        {
            get
            {
                // Upper-cased on every read; null until a value is set.
                return _resourceTypeLabel?.ToUpperInvariant();
            }
            set
            {
                _resourceTypeLabel = value;
                OnPropertyChanged(nameof(ResourceTypeLabel));
            }
        }

        bool _isNetworkErrorVisible;
        public bool IsNetworkErrorVisible
        {
            get
            {
                return _isNetworkErrorVisible;
            }
            set
            {
                // Skips the event when the value is unchanged, so repeated CheckServerStatus calls
                // with the same result don't re-notify bindings.
                if (IsNetworkErrorVisible == value)
                    return;
                _isNetworkErrorVisible = value;
                OnPropertyChanged(nameof(IsNetworkErrorVisible));
            }
        }

        /// <summary>
        /// Raises no change notification, so bindings won't see updates; DisplayAlertMessage sets
        /// it to the last alert text.
        /// </summary>
        public string DisplayAlertMessageText { get; set; }
        private bool isSmartBookButtonEnabled;

        public bool IsSmartBookButtonEnabled
        {
            get { return isSmartBookButtonEnabled; }
            set
            {
                isSmartBookButtonEnabled = value;
                OnPropertyChanged(nameof(IsSmartBookButtonEnabled));
            }
        }

        public async Task<bool> CheckServerStatus(string BaseURL)
        {
            bool isActive = await _apiHelper.CheckServerStatus(BaseURL);

            // The result mirrors the error flag: true means the server reported itself inactive,
            // false means it is active.
            IsNetworkErrorVisible = !isActive;

            return IsNetworkErrorVisible;
        }

        public async Task<bool> GetWebAppVersion(string BaseURL)
        {
            IsBusy = true;

            // Reset before the request, so a null response or any exception leaves the flag false.
            Shared.Instance.IsBaseVersionEqualOrGreater_V8 = false;

            try
            {
                VersionInfo VersionInfo = await _apiHelper.GetWebAppVersion<VersionInfo>(BaseURL).ConfigureAwait(false);
                if (VersionInfo != null)
                {
                    Shared.Instance.WebAppVersion = VersionInfo.WebAppVersion;

                    // System.Version compares component by component, so "8.10" is greater than
                    // "8.9"; a string without at least major.minor throws here and ends in the
                    // catch, leaving the flag false.
                    Currentversion = new Version(VersionInfo.WebAppVersion);
                    BaseVersion_V8 = new Version(WebAppVersion_V8);

                    if (Currentversion >= BaseVersion_V8)
                    {
                        Shared.Instance.IsBaseVersionEqualOrGreater_V8 = true;
                    }

                }
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }
                 
            // Reached after success and after a caught exception alike, so the result is always
            // true and does not show whether the lookup worked.
            IsBusy = false;
            return true;
        }

        public async Task DisplayAlertMessage(string title, string errorMessage, string cancel)
        {
            DisplayAlertMessageText = errorMessage;
            // Shows the alert on the current MainPage, so a main page must already be set.
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(title, errorMessage, cancel);
        }
        /// <summary>
        /// The password is encrypted before sending; on success the role and primary property are
        /// kept for the rights lookup and the user is returned, otherwise null.
        /// </summary>
        public async Task<User> SignIn(string userName, string password)
        {
            IsBusy = true;
            const string url = "/api/Account/Login";
            var info = new
            {
                userName,
                password = Cryptography.Encrypt(password),
                isRememberMe = false
            };
            var response = await _apiHelper.PostJsonAsync<object, User>(url, info).ConfigureAwait(false);
            IsBusy = false;
            // A response whose IsAuthenticated is false is treated the same as no response.
            if (response != null && response.IsAuthenticated)
            {
                // These keys are read back by GetUserRoles to build its request.
                Application.Current.Properties["RoleId"] = response.RoleId;
                Application.Current.Properties["PrimaryPropertyId"] = response.PrimaryPropertyId;
                return response;
            }
            return null;
        }

        public async Task<bool> GetUserRoles()
        {
            // The button stays disabled while the lookup runs and is enabled again at the end,
            // whatever the result.
            IsSmartBookButtonEnabled = false;
            IsBusy = true;
            string roleId = String.Empty;
            string myPropertyId = String.Empty;

            // A missing key or an empty value leaves the id as an empty string, which is still
            // sent to the server.
            if (App.Current.Properties.ContainsKey("RoleId") && !string.IsNullOrEmpty(App.Current.Properties["RoleId"].ToString()))
            {
                roleId = App.Current.Properties["RoleId"].ToString();
            }

            if (App.Current.Properties.ContainsKey("PrimaryPropertyId") && !string.IsNullOrEmpty(App.Current.Properties["PrimaryPropertyId"].ToString()))
            {
                myPropertyId = App.Current.Properties["PrimaryPropertyId"].ToString();
            }



            string url = "/api/RoleUserGroup";
            var param = new RoleUserGroupInput()
            {
                RoleId = roleId,
                MyProperty = myPropertyId
            };

            var roleUserGroupList = await _apiHelper.PostJsonAsync<RoleUserGroupInput, List<RoleUserGroup>>(url, param).ConfigureAwait(false);

            if (roleUserGroupList != null)
            {
                if (roleUserGroupList != null && roleUserGroupList.Count > 0)
                {
                    // Flattens the functionalities of every returned group into one sequence, so a
                    // right granted by any group counts.
                    var functionalityList = roleUserGroupList.SelectMany(s => s.FunctionalityUserGroupList);

                    if (Shared.Instance.User != null)
                    {
                        // Each flag is true if any functionality id matches a fixed id, compared
                        // in lower case; if none match it becomes false. An empty list or a null
                        // user leaves the earlier flags untouched.
                        Shared.Instance.User.CanBook = functionalityList.Any(s => s.FunctionalityId.ToLower() == "0809fd93-a06f-4002-885d-35295dbea98a".ToLower());
                        Shared.Instance.User.CanCancel = functionalityList.Any(s => s.FunctionalityId.ToLower() == "e62c46f3-e1c7-43a0-a88d-31935a1641f8".ToLower());
                        Shared.Instance.User.IsAdmin = functionalityList.Any(s => s.FunctionalityId.ToLower() == "ca534f78-1289-4908-9093-bae433f3043c".ToLower());
                    }

                }
            }



            IsBusy = false;

            IsSmartBookButtonEnabled = true;
            return true;
        }

        public async Task<bool> GetBookingItemStatus()
        {
            IsBusy = true;

            try
            {

                var param = new
                {
                    PreferedLanguage = Preferences.Get("PreferedLanguage", "default_value")
                };

                var bookingStatusList = await _apiHelper.PostJsonAsync<object, List<BookingStatusModel>>("/api/BookingItemStatus/ByCriteria", param).ConfigureAwait(false);

                if (bookingStatusList != null)
                {
                   
                    // Replaced only on a non-null response, so a failed call keeps the previously
                    // loaded list.
                    Shared.Instance.BookingStatusList = bookingStatusList;
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            IsBusy = false;
            return true;
        }
        public virtual void OnDisappearing()
        {
            // Clears the busy state when the page goes away, so a call that is still running does
            // not leave the next page showing busy.
            IsBusy = false;
        }
        public virtual void OnAppearing()
        {
            // Takes the page name from the title of the current MainPage, then clears any busy
            // state left over.
            CurrentPage = Application.Current.MainPage.Title;
            IsBusy = false;
        }
        public virtual void InitializePage()
        {
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given, as in
        /// the CurrentPage setter.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
