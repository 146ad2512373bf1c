/*
 * Backs the admin settings screen, where the server URL, the resource shown on the panel, an
 * optional default sign-in, the kiosk and smart booking switches and the UI language are set.
 * InitializePage loads the saved URL and switch states and starts a delayed server-status poll.
 * The compatibility, search and update commands then call the server through the inherited API
 * helper and status check. Update_Clicked is the main path: it either switches to a new server URL
 * and clears resource and user state, or stores a chosen resource, its time zone and any default
 * user, then fetches or resets display settings and leaves the page. State is kept in
 * Shared.Instance, Application.Current.Properties and Xamarin.Essentials Preferences.
 */
using System;
using System.Threading.Tasks;
using BrameVel.Contracts;
using BrameVel.Models;
using Xamarin.Forms;
using BrameVel.Utilities;
using System.Collections.Generic;
using Unity;
using BrameVel.Services;
using BrameVel.Models.ResourceDetail;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Linq;
using Xamarin.Essentials;
using System.Globalization;
using BrameVel.Themes;
using Microsoft.AppCenter.Crashes;

namespace BrameVel.ViewModels
{
    /// <summary>
    /// Page state is exposed as properties that raise change notifications by name. The constructor
    /// creates every command except the language command, which is built on each read.
    /// </summary>
    public class AdminSettingsViewModel : BaseViewModel
    {
        #region Member Variables Declarations
        /// <summary>
        /// Resolved through DependencyService in the constructor. Kiosk mode, the device
        /// identifiers and the app version are all read from it, so KioskModeStatus and the version
        /// properties have no fields of their own.
        /// </summary>
        readonly IDevice _device;
        /// <summary>
        /// Supplies the localized On and Off labels that the switch handlers and OnLanguageChanged
        /// put into StatusText and SmartText.
        /// </summary>
        ResourceHelper resourceHelper = new ResourceHelper();
        /// <summary>
        /// Created by CheckInternetStatus only after its first delay has passed, so it is null
        /// until then; OnDisappearing checks for that before stopping it.
        /// </summary>
        ExtendedTimer checkServerStatusTimer;
        /// <summary>
        /// Backing store for ApiBaseURL. It holds the URL exactly as typed, and SearchText and both
        /// the update and compatibility commands compare that text with Shared.Instance.ApiUrl.
        /// </summary>
        string _apiBaseURL { get; set; }
        string statusText;
        string smartText;
        bool _smartBookingModeStatus;
        string overlayMessage;
        bool isResourceLayoutVisible = true;
        bool isSearchVisible;
        string searchText;
        bool isSearchEnabled;
        bool isLogoutVisible = true;
        bool isHomeVisible = true;
        bool isUsernameLayoutVisible;
        BrameVel.Models.Version versionResponse;
        ObservableCollection<Resource> searchResources;
        Resource searchSelectedItem;
        /// <summary>
        /// Created up front so that FillLanguageList can clear and refill the same collection
        /// instance the picker is bound to.
        /// </summary>
        ObservableCollection<LangugeModel> languageListData = new ObservableCollection<LangugeModel>();
        LangugeModel selectedLanguage = new LangugeModel();
        int selectedLanguageIndex;
        bool isLanguageDropDownVisible;
        #endregion

        #region Properties Region
        public string ApiBaseURL
        {
            get { return _apiBaseURL; }
            set
            {
                _apiBaseURL = value;
                OnPropertyChanged("ApiBaseURL");
            }
        }

        /// <summary>
        /// A fixed string, not read from the device or the server; VersionInfo shows it.
        /// </summary>
        public string ApiVersion
        {
            get
            {
                return "7.0.20190308.58548";
            }
        }

        public Resource Resource
        {
            get { return Shared.Instance.Resource; }
        }

        public string GetIdentifier
        {
            get
            {
                return _device.GetIdentifier();
            }
        }
        public string GetWifiMacaddress
        {
            get
            {
                return _device.GetWifiMacaddress();
            }
        }

        public string AppVersion
        {
            get
            {
                return _device.GetVersion();
            }
        }
        public string AppVersionName
        {
            get
            {
                return _device.GetVersionName();
            }
        }
        public string AppBuildNo
        {
            get
            {
                return _device.GetBuild();
            }
        }
        /// <summary>
        /// Combines the device version name and ApiVersion into bracketed text, with the MinAPI
        /// label placed between the comma and the API version.
        /// </summary>
        public string VersionInfo
        {
            get
            {
                return string.Format("[ {0}, " + MessageConstants.MinAPI + " {1} ]", _device.GetVersionName(), ApiVersion);
            }
        }

        public string ExampleUrl
        {
            get
            {
                return MessageConstants.Admin_ExampleAPIUrlBase;
            }
        }

        /// <summary>
        /// Each read asks the device, so there is no cached value. Writing the property turns kiosk
        /// mode on or off through swtLock_Toggled, which also updates StatusText.
        /// </summary>
        public bool KioskModeStatus
        {
            get
            {
                return _device.GetLockedMode();
            }
            set
            {
                this.swtLock_Toggled(value);
            }
        }
        [Localized]
        public string StatusText
        {
            get
            {
                return statusText;
            }
            set
            {
                statusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        [Localized]
        public string SmartText
        {
            get
            {
                return smartText;
            }
            set
            {
                smartText = value;
                OnPropertyChanged("SmartText");
            }
        }

        /// <summary>
        /// The setter writes the Smartbooking preference and SmartText before it stores the field.
        /// Code that reads the preference right after an assignment therefore sees the new value.
        /// </summary>
        public bool SmartBookingModeStatus
        {
            get
            {
                return _smartBookingModeStatus;
            }
            set
            {
                sbtLock_Toggled(value);
                _smartBookingModeStatus = value;
                OnPropertyChanged("SmartBookingModeStatus");
            }
        }

        /// <summary>
        /// Changes the device mode first and the label second. StatusText uses the localized
        /// resource strings here, and InitializePage sets it from MessageConstants.
        /// </summary>
        void swtLock_Toggled(bool switchToggled)
        {
            if (switchToggled)
            {
                _device.EnableKioskMode();
                this.StatusText = resourceHelper.GetResourceString("Lb_On");
            }
            else
            {
                _device.DisableKioskMode();
                this.StatusText = resourceHelper.GetResourceString("Lb_Off");
            }
        }

        void sbtLock_Toggled(bool smartToggled)
        {
            if (smartToggled)
            {
                // The preference is stored as the string true or false. Readers lowercase it and
                // compare it with true, so a missing key counts as off.
                Preferences.Set("Smartbooking", "true");
                this.SmartText = resourceHelper.GetResourceString("Lb_On");
            }
            else
            {
                Preferences.Set("Smartbooking", "false");
                this.SmartText = resourceHelper.GetResourceString("Lb_Off");
            }
        }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Uses the email address when the display name is null, empty or whitespace. Without a
        /// default user the result is an empty string.
        /// </summary>
        public string DefaultUserName
        {
            get
            {
                if (Shared.Instance.DefaultUser == null)
                {
                    return string.Empty;
                }
                return string.IsNullOrWhiteSpace(Shared.Instance.DefaultUser.DisplayName) ? Shared.Instance.DefaultUser.EmailAddress : Shared.Instance.DefaultUser.DisplayName;
            }
        }

        /// <summary>
        /// RemoveUser_Tapped sets this flag. When a new resource is confirmed in Update_Clicked,
        /// the flag causes the stored DefaultUserId to be deleted and the default user to be
        /// cleared.
        /// </summary>
        public bool RemoveDefaultUser { get; set; }

        /// <summary>
        /// Set after the server URL changes. The next confirmed resource change clears the current
        /// user and the default user, then sets the flag back to false.
        /// </summary>
        public bool IsResetUserInformation { get; set; }

        /// <summary>
        /// Marks that a default sign-in was validated during a resource change. The user reset that
        /// follows in the same run then keeps Shared.Instance.DefaultUserId instead of nulling it.
        /// </summary>
        public bool IsAPIUsernamePasswordUpdated { get; set; }
        public string OverlayMessage
        {
            get { return overlayMessage; }
            set
            {
                overlayMessage = value;
                OnPropertyChanged("OverlayMessage");
            }
        }

        public bool IsResourceLayoutVisible
        {
            get { return isResourceLayoutVisible; }
            set
            {
                isResourceLayoutVisible = value;
                OnPropertyChanged("IsResourceLayoutVisible");
            }
        }

        public bool IsSearchVisible
        {
            get { return isSearchVisible; }
            set
            {
                isSearchVisible = value;
                OnPropertyChanged("IsSearchVisible");
            }
        }

        /// <summary>
        /// Search is enabled only for more than two characters, and only while the typed URL equals
        /// the one already in use. For example, "ab" stays disabled, while "abc" is enabled once
        /// ApiUrl matches ApiBaseURL. Search_Clicked trims the text before it counts, so "ab "
        /// enables the button but runs no search.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                IsSearchEnabled = false;
                if (searchText.Length > 2 && Shared.Instance.ApiUrl == ApiBaseURL)
                {
                    IsSearchEnabled = true;
                }
                OnPropertyChanged("SearchText");
            }
        }

        public bool IsSearchEnabled
        {
            get { return isSearchEnabled; }
            set
            {
                isSearchEnabled = value;
                OnPropertyChanged("IsSearchEnabled");
            }
        }

        public bool IsLogoutVisible
        {
            get { return isLogoutVisible; }
            set
            {
                isLogoutVisible = value;
                OnPropertyChanged("IsLogoutVisible");
            }
        }

        public bool IsHomeVisible
        {
            get { return isHomeVisible; }
            set
            {
                isHomeVisible = value;
                OnPropertyChanged("IsHomeVisible");
            }
        }

        public bool IsUsernameLayoutVisible
        {
            get { return isUsernameLayoutVisible; }
            set
            {
                isUsernameLayoutVisible = value;
                OnPropertyChanged("IsUsernameLayoutVisible");
            }
        }

        public BrameVel.Models.Version VersionResponse
        {
            get { return versionResponse; }
            set
            {
                versionResponse = value;
                OnPropertyChanged("VersionResponse");
            }
        }

        public ObservableCollection<Resource> SearchResources
        {
            get { return searchResources; }
            set
            {
                searchResources = value;
                OnPropertyChanged("SearchResources");
            }
        }

        /// <summary>
        /// Assigning a selection updates the IsSelected flags across SearchResources before
        /// listeners are notified of the new item.
        /// </summary>
        public Resource SearchSelectedItem
        {
            get { return searchSelectedItem; }
            set
            {
                searchSelectedItem = value;
                this.Handle_ItemSelected(this.searchSelectedItem);
                OnPropertyChanged("SearchSelectedItem");
            }
        }
        /// <summary>
        /// Marks the matching item, compared with ==, and clears the flag on every other item. A
        /// null selection leaves all flags as they were.
        /// </summary>
        void Handle_ItemSelected(Resource selectedResource)
        {
            if (selectedResource != null)
            {
                foreach (var item in SearchResources)
                {
                    if (item == selectedResource)
                    {
                        item.IsSelected = true;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        public ObservableCollection<LangugeModel> LanguageListData
        {
            get { return languageListData; }
            set
            {
                languageListData = value;
                OnPropertyChanged("LanguageListData");
            }
        }

        public LangugeModel SelectedLanguage
        {
            get { return selectedLanguage; }
            set
            {
                selectedLanguage = value;
                OnPropertyChanged("SelectedLanguage");
            }
        }

        public int SelectedLanguageIndex
        {
            get { return selectedLanguageIndex; }
            set
            {
                selectedLanguageIndex = value;
                OnPropertyChanged("SelectedLanguageIndex");
            }
        }

        public bool IsLanguageDropDownVisible
        {
            get { return isLanguageDropDownVisible; }
            set
            {
                isLanguageDropDownVisible = value;
                OnPropertyChanged("IsLanguageDropDownVisible");
            }
        }
        #endregion

        #region Command Region
        public ICommand LogoutCommand { get; set; }

        public ICommand HomeCommand { get; set; }

        public ICommand UpdateCommand { get; set; }

        public ICommand SearchCommand { get; set; }

        public ICommand CheckCompatibilityCommand { get; set; }

        public ICommand RemoveUserCommand { get; set; }

        /// <summary>
        /// Because the property is expression-bodied, every read builds a new Command wrapping
        /// LanguageSelectedChangedAsyc.
        /// </summary>
        public ICommand LangugeSelectedChangedCommand => new Command(() =>
        {
            LanguageSelectedChangedAsyc();
        });
        #endregion

        #region Constructors Region
        /// <summary>
        /// The API helper is stored in the inherited field before anything else, because
        /// LoadLanguageValues may call it further down in this constructor.
        /// </summary>
        public AdminSettingsViewModel(IApiHelper apiHelper)
        {
            _apiHelper = apiHelper;
            // Language changes raised anywhere through App.LanguageService re-localize this page's
            // texts in OnLanguageChanged.
            App.LanguageService.LanguageChanged += OnLanguageChanged;
            _device = DependencyService.Get<IDevice>();
            this.LogoutCommand = new Command(this.Logout_Clicked);
            this.HomeCommand = new Command(this.Home_Clicked);
            this.RemoveUserCommand = new Command(this.RemoveUser_Tapped);

            this.UpdateCommand = new ExecuteOnceAsyncCommand(async () =>
            {
                await this.Update_Clicked();
            }, null, null, false);

            this.SearchCommand = new ExecuteOnceAsyncCommand(async () =>
            {
                await this.Search_Clicked();
            }, null, null, false);

            this.CheckCompatibilityCommand = new ExecuteOnceAsyncCommand(async () =>
            {
                await this.CheckCompatibility_Clicked();
            }, null, null, false);
            // Languages are fetched only once a server URL is known. LoadLanguageValues is async
            // void, so the constructor returns before the list is filled.
            if (!string.IsNullOrWhiteSpace(Shared.Instance.ApiUrl))
            {
                IsLanguageDropDownVisible = true;
                LoadLanguageValues();
            }
            else
            {
                IsLanguageDropDownVisible = false;
            }
        }
        #endregion

        #region Methods Region
        /// <summary>
        /// Rebuilds the texts that hold translated strings after a culture switch. The switch
        /// labels are derived again from the live kiosk state and the Smartbooking preference
        /// rather than from the old text.
        /// </summary>
        void OnLanguageChanged()
        {
            StatusText = KioskModeStatus ? this.resourceHelper.GetResourceString("Lb_On") : this.resourceHelper.GetResourceString("Lb_Off");
            SmartText = Preferences.Get("Smartbooking", "").ToLower() == "true" ? this.resourceHelper.GetResourceString("Lb_On") : this.resourceHelper.GetResourceString("Lb_Off");
            // Only a message that is already shown gets replaced, with the compatible text in the
            // new language. An empty message stays empty.
            CustomeMessage = !string.IsNullOrEmpty(CustomeMessage) ? MessageConstants.AppCompatible : string.Empty;
            OverlayMessage = MessageConstants.API_Internet_Error;
            // The warning is chosen in a fixed order: admin URL failure first, then a
            // compatibility error, then not supported, then an incorrect URL with a stored version
            // response. If none of these flags is set, the warning keeps its current text.
            if (Shared.Instance.IsAdminApiURLConnectionFailed)
            {
                WarningMessage = MessageConstants.Admin_ApiURLConnectionFailed;
            }
            else if (Shared.Instance.IsCompatibilityError)
            {
                WarningMessage = MessageConstants.Compatibility_Error;
            }
            else if (Shared.Instance.IsCompatibilityNotSupported)
            {
                WarningMessage = MessageConstants.Compatibility_NotSupported;
            }
            else if (Shared.Instance.IsInCorrectURLConnectionFailed && VersionResponse != null)
            {
                WarningMessage = VersionResponse.Message;
            }
        }

        /// <summary>
        /// Reuses the list cached in Shared.Instance when it has entries; otherwise it fetches
        /// /api/Language and caches the response. Because the method is async void, callers cannot
        /// await it.
        /// </summary>
        async void LoadLanguageValues()
        {
            if (Shared.Instance.LanguageList != null && Shared.Instance.LanguageList.Count > 0)
            {
                FillLanguageList(Shared.Instance.LanguageList);
            }
            else
            {
                const string url = "/api/Language";
                var languageResponse = await _apiHelper.GetJsonAsync<List<LangugeModel>>(url);
                // The response is cached even when it is null or empty. In that case the list
                // counts as uncached, and the next call fetches it again.
                Shared.Instance.LanguageList = languageResponse;
                FillLanguageList(languageResponse);
            }
        }

        /// <summary>
        /// Rebuilds the bound list and then the selection. Entries whose CountryId is null are
        /// skipped, so the selection lookup below can call Equals on every entry.
        /// </summary>
        private void FillLanguageList(List<LangugeModel> languages)
        {
            LanguageListData.Clear();
            if (languages != null && languages.Count > 0)
            {
                foreach (var item in languages)
                {
                    if (item.CountryId != null)
                    {
                        // Only these three culture codes are offered, as fresh copies that carry
                        // just the code and the display name.
                        if (item.CountryId.Equals("en-GB") || item.CountryId.Equals("en-US") || item.CountryId.Equals("fr-CA"))
                        {
                            LanguageListData.Add(new LangugeModel()
                            {
                                CountryId = item.CountryId,
                                DisplayName = item.DisplayName,
                            });
                        }
                    }
                }
            }

            // The default is en-GB. A stored PreferedLanguage overrides it only when the key
            // exists and its value is non-empty; the default_value fallback applies only while the
            // key is missing.
            var selectedValue = "en-GB";
            if (Preferences.ContainsKey("PreferedLanguage") && Preferences.Get("PreferedLanguage", "default_value") != null && Preferences.Get("PreferedLanguage", "default_value") != string.Empty)
            {
                selectedValue = Preferences.Get("PreferedLanguage", "default_value");
            }
            // When the preferred code is not in the list, selectedData is null. SelectedLanguage
            // then gets null fields and IndexOf returns -1. For example, with the list en-GB,
            // en-US, fr-CA and the preference fr-CA, the index is 2.
            var selectedData = LanguageListData.FirstOrDefault(x => x.CountryId.Equals(selectedValue));
            SelectedLanguage = new LangugeModel()
            {
                CountryId = selectedData?.CountryId,
                DisplayName = selectedData?.DisplayName,
            };
            SelectedLanguageIndex = LanguageListData.IndexOf(selectedData);
        }

        public void EnableKioskMode()
        {
            _device.EnableKioskMode();
        }
        public void DisableKioskMode()
        {
            _device.DisableKioskMode();
        }
        /// <summary>
        /// Runs the inherited server check against the typed URL first and stops if it shows the
        /// network error.
        /// </summary>
        async Task Search_Clicked()
        {
            await this.CheckServerStatus(this.ApiBaseURL);
            if (this.IsNetworkErrorVisible)
            {
                return;
            }

            this.SearchResources = null;
            // Clearing SearchResources before the search means a search that does not run, or
            // fails, leaves no stale results on screen.
            if (this.SearchText.Trim().Length > 2)
            {
                // A null result becomes an empty list, so the results panel opens empty instead of
                // failing.
                var results = await this.SearchResource(this.SearchText.Trim()) ?? new List<Resource>();
                // Results are sorted by property name and then by display name.
                this.SearchResources = new ObservableCollection<Resource>(results.OrderBy(r => r.PropertyName).ThenBy(r => r.DisplayName));
                this.IsSearchVisible = true;
            }
        }
        /// <summary>
        /// Posts the text with hideResourceWhenBusy set and returns the server's list unchanged,
        /// including null. Because of ConfigureAwait(false), the code after the await, including
        /// clearing IsBusy, can run off the UI thread.
        /// </summary>
        public async Task<List<Resource>> SearchResource(string searchText)
        {
            IsBusy = true;
            var resourceSearch = new
            {
                searchText = searchText,
                hideResourceWhenBusy = true
            };

            const string url = "/api/Resource/SearchResourceList";
            var searchedResources = await _apiHelper.PostJsonAsync<object, List<Resource>>(url, resourceSearch).ConfigureAwait(false);
            IsBusy = false;
            return searchedResources;
        }
        /// <summary>
        /// Sends the URL with the fixed client type and this app's version name. The returned
        /// Version object carries IsCompatible, AllowApiConfiguration and Message, which
        /// Update_Clicked and CheckCompatibility_Clicked branch on.
        /// </summary>
        public async Task<BrameVel.Models.Version> ValidateApiBaseUrlAndCompatibility(string baseURL)
        {
            IsBusy = true;
            var versionResponse = await _apiHelper.ValidateApiBaseUrlAndCompatibility(baseURL, "RoomPanel", AppVersionName).ConfigureAwait(false);
            IsBusy = false;
            return versionResponse;
        }

        /// <summary>
        /// Signs the entered user in; the user id on success, otherwise null.
        /// </summary>
        public async Task<string> ValidateUser()
        {
            var response = await SignIn(UserName, Password).ConfigureAwait(false);
            return response?.AppUserId;
        }

        /// <summary>
        /// Logs out only after the user confirms in the alert; cancelling leaves everything as it
        /// is.
        /// </summary>
        async void Logout_Clicked()
        {
            if (await Application.Current.MainPage.DisplayAlert(MessageConstants.Alert_Heading, MessageConstants.Logout_Confirmation, MessageConstants.Alert_OK, MessageConstants.Alert_Cancel))
                PageHelper.LogOut();
        }
        /// <summary>
        /// Returns to the home page straight away, with no confirmation and no save.
        /// </summary>
        async void Home_Clicked()
        {
            PageHelper.ReSetToHome();
        }

        /// <summary>
        /// Loads panel colours, logo, QR code and button display settings from the server into
        /// persisted application properties; it returns false when loading failed.
        /// </summary>
        public async Task<bool> GetAppSettings()
        {
            try
            {
                IsBusy = true;
                const string url = "/api/Setting/GetMobileSetting";
                // The fixed group id is the entire request body, so every call asks for the same
                // settings group.
                var data = new
                {
                    groupId = "07b9eff1-4559-4b1f-95b5-5fb1a26b9ce8"
                };

                var settings = await _apiHelper.PostJsonAsync<object, List<AppSettings>>(url, data).ConfigureAwait(false);

                // A null list writes nothing but still ends in true. Any exception in the block is
                // instead reported to App Center Crashes and turns into false.
                if (settings != null)
                {
                    Shared.Instance.AppSettingsList = settings;
                    Application.Current.Properties["PanelAvailableColour"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_AvailableColor").Value;
                    Application.Current.Properties["PanelOccupiedColour"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_OccupiedColor").Value;
                    Application.Current.Properties["PanelBackground1Colour"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_Background1Color").Value;
                    Application.Current.Properties["PanelBackground2Colour"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_Background2Color").Value;
                    Application.Current.Properties["PanelButtonColour"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_ButtonBackgroundColor").Value;
                    Application.Current.Properties["PanelButtonTextColour"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_ButtonTextColor").Value;
                    Application.Current.Properties["PanelMainbodyTextColour"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_MainBodyTextColor").Value;
                    Application.Current.Properties["PanelTopPanelTextColour"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_TopPanelTextColor").Value;
                    Application.Current.Properties["PanelDefaultCompanyLogo"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_DefaultCompanyLogo").Value;
                    Application.Current.Properties["PanelDisplayQRcode"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_DisplayQRcode").Value;
                    Application.Current.Properties["PanelQRcodePlacement"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_QRCodePlacement").Value;
                    Application.Current.Properties["PanelShowCheckInCheckOutExtendButtons"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_ShowCheckInCheckOutExtendButtons").Value;
                    // These two values come from AppSettingHelper rather than from the list just
                    // fetched. A null or empty value is stored as an empty string.
                    var defaultBookingStatus = AppSettingHelper.GetGlobalSettingValueByKey("ddlBrameVelDefaultStatus");
                    var requireAuthStatus = AppSettingHelper.GetGlobalSettingValueByKey("ddlBrameVelDefaultRequireAuthStatus");
                    Application.Current.Properties["BrameVelDefaultBookingStatus"] = !string.IsNullOrEmpty(defaultBookingStatus) ? defaultBookingStatus: string.Empty;
                    Application.Current.Properties["BrameVelDefaultRequireAuthStatus"] = !string.IsNullOrEmpty(requireAuthStatus) ? requireAuthStatus: string.Empty;

                    // ClientLogoUrl gets the same value as PanelDefaultCompanyLogo.
                    Application.Current.Properties["ClientLogoUrl"] = settings.FirstOrDefault(s => s.ControlId == "BrameVel_DefaultCompanyLogo").Value;
                    Shared.Instance.DefaultCheckInStartMin = 0;
                    // Persists the Properties dictionary so that the values written above survive
                    // an app restart.
                    await Application.Current.SavePropertiesAsync();
                }
                IsBusy = false;
                // Constructs a Default instance and discards the reference, so only its
                // constructor has any effect.
                new Default();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                IsBusy = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles three cases: a new server URL, no resource chosen, and a resource chosen.
        /// Nothing happens unless this is the first load or the current user is an admin. A URL
        /// change ends on this page; the resource is chosen and confirmed in a second run, which is
        /// where the user reset takes effect.
        /// </summary>
        async Task Update_Clicked()
        {
            await this.CheckServerStatus(this.ApiBaseURL);
            if (this.IsNetworkErrorVisible)
            {
                return;
            }

            if (Shared.Instance.IsFirstLoad || Shared.Instance.User.IsAdmin)
            {
                var apiUrl = ApiBaseURL;
                // A URL that differs from the active one must pass three checks before anything is
                // changed: a URI parse, a web-app version fetch and a compatibility check.
                if (ApiBaseURL != Shared.Instance.ApiUrl)
                {
                    Uri uriResult;
                    var result = Uri.TryCreate(apiUrl, UriKind.Absolute, out uriResult) && uriResult != null && !string.IsNullOrWhiteSpace(uriResult.AbsoluteUri);
                    if (!result)
                    {
                        await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Admin_ApiURLNotValid, MessageConstants.Alert_OK);
                        return;
                    }

                    await GetWebAppVersion(uriResult.AbsoluteUri);


                    var apiResponse = await ValidateApiBaseUrlAndCompatibility(uriResult.AbsoluteUri);

                    // An incompatible server stops the update with its message, unless the server
                    // allows configuration anyway. In that case the user may choose to continue.
                    if (!apiResponse.IsCompatible)
                    {
                        if (!apiResponse.AllowApiConfiguration)
                        {
                            await DisplayAlertMessage(MessageConstants.Alert_Heading, apiResponse.Message, MessageConstants.Alert_OK);
                            return;
                        }
                        if (!await Application.Current.MainPage.DisplayAlert(MessageConstants.Alert_Heading, $"{apiResponse.Message}{Environment.NewLine}{MessageConstants.Common_Continue}", MessageConstants.Alert_Yes, MessageConstants.Alert_No))
                        {
                            return;
                        }
                    }

                    // On a first load the confirmation text leaves out the second alert line.
                    if (await Application.Current.MainPage.DisplayAlert(MessageConstants.Alert_Heading, $"{MessageConstants.Admin_ApiChangeAlert1}{(Shared.Instance.IsFirstLoad ? "": Environment.NewLine + MessageConstants.Admin_ApiChangeAlert2)}", MessageConstants.Alert_Yes, MessageConstants.Alert_No))
                    {
                        // The typed URL becomes active, and any previous resource, its bookings
                        // and, through IsResetUserInformation, the next resource change's user
                        // state are dropped.
                        Shared.Instance.ApiUrl = apiUrl;
                        Shared.Instance.ResourceId = null;
                        Shared.Instance.Resource = null;
                        Shared.Instance.Bookings = null;
                        IsResetUserInformation = true;
                        // Resets saved settings, announces the change through MessagingCenter, and
                        // removes the stored role and primary property ids, which belong to the
                        // old server.
                        PageHelper.ResetSettings();
                        MessagingCenter.Send(string.Empty, "UpdateValues", "Values");
                        if (Application.Current.Properties.ContainsKey("RoleId"))
                        {
                            Application.Current.Properties.Remove("RoleId");
                        }

                        if (Application.Current.Properties.ContainsKey("PrimaryPropertyId"))
                        {
                            Application.Current.Properties.Remove("PrimaryPropertyId");
                        }

                        // After a first load there is no resource left, so the page asks for one
                        // and opens the search area.
                        if (!Shared.Instance.IsFirstLoad)
                        {
                            await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Admin_ResourceRequired, MessageConstants.Alert_OK);
                            IsResourceLayoutVisible = true;
                            IsSearchVisible = true;
                        }
                    }
                }
                else if (Shared.Instance.IsFirstLoad && SearchSelectedItem == null)
                {
                    // With nothing selected, both the first-load and later-load cases show the
                    // same message and open the search area.
                    await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Admin_ResourceRequired2, MessageConstants.Alert_OK);
                    IsResourceLayoutVisible = true;
                    IsSearchVisible = true;
                }
                else if (!Shared.Instance.IsFirstLoad && SearchSelectedItem == null)
                {
                    await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Admin_ResourceRequired2, MessageConstants.Alert_OK);
                    IsResourceLayoutVisible = true;
                    IsSearchVisible = true;
                }
                else if (SearchSelectedItem != null && SearchSelectedItem.ResourceId != Shared.Instance.ResourceId)
                {
                    // A different resource is applied only after the user confirms. The settings
                    // reset happens before the credential checks, so it stays in place even if
                    // those checks stop the method.
                    if (await Application.Current.MainPage.DisplayAlert(MessageConstants.Alert_Heading, MessageConstants.Admin_ResourceChangeAlert, MessageConstants.Alert_Yes, MessageConstants.Alert_No))
                    {
                        PageHelper.ResetSettings();
                        // Honors an earlier RemoveUser_Tapped by deleting the stored default user
                        // id and the cached default user.
                        if (RemoveDefaultUser)
                        {
                            if (Application.Current.Properties.ContainsKey("DefaultUserId"))
                            {
                                Application.Current.Properties.Remove("DefaultUserId");
                            }
                            Shared.Instance.DefaultUser = null;
                        }

                        // True when exactly one of user name and password is filled in; both empty
                        // or null is allowed and means no default login is set.
                        if (string.IsNullOrWhiteSpace(UserName) != string.IsNullOrWhiteSpace(Password))
                        {
                            await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Admin_Incomplete_Credential, MessageConstants.Alert_OK);
                            return;
                        }

                        // When both credential fields are filled, the sign-in must succeed. A
                        // failure shows an alert and stops before the resource is changed.
                        if (!string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password))
                        {
                            var defaultUserId = await ValidateUser();
                            if (!string.IsNullOrWhiteSpace(defaultUserId))
                            {
                                IsAPIUsernamePasswordUpdated = true;
                                Shared.Instance.DefaultUserId = defaultUserId;
                            }
                            else
                            {
                                await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Admin_Invalid_Credential, MessageConstants.Alert_OK);
                                return;
                            }
                        }

                        // Clears the old time zone so that it is stored again only from the new
                        // resource's property info below. If either lookup fails, the preference
                        // stays removed.
                        if (Preferences.ContainsKey("TimeZoneInfo") && !string.IsNullOrEmpty(Preferences.Get("TimeZoneInfo", "")))
                        {
                            Preferences.Remove("TimeZoneInfo");
                        }

                        Shared.Instance.ResourceId = SearchSelectedItem.ResourceId;

                        const string resourceInfoUrl = "/api/ResourceOnlyInfo/{0}";
                        string resourceInfoUlrWithId = string.Format(resourceInfoUrl, Shared.Instance.ResourceId);
                        
                        // Two requests are chained: the resource's info supplies its PropertyId,
                        // and the first property info entry supplies the TimeZoneGMT value.
                        var resourceResponse = await _apiHelper.GetJsonAsync<Resource>(resourceInfoUlrWithId);
                        if(resourceResponse != null)
                        {
                            const string propertyInfoUrl = "/api/PropertyInfo/{0}";
                            string propertyInfoUlrWithId = string.Format(propertyInfoUrl, resourceResponse.PropertyId);
                            var locationInfoResponse = await _apiHelper.GetJsonAsync<List<PropertyInfoModel>>(propertyInfoUlrWithId);
                            if (locationInfoResponse != null && locationInfoResponse.Any())
                            {
                                var locationInfo = locationInfoResponse.FirstOrDefault();
                                if (locationInfo != null)
                                {
                                    Preferences.Set("TimeZoneInfo", locationInfo.TimeZoneGMT);
                                }
                            }
                        }

                        // The cached resource and bookings are dropped so they are loaded again
                        // for the new id, and from here on the app is no longer in first-load
                        // mode.
                        Shared.Instance.Resource = null;
                        Shared.Instance.Bookings = null;
                        Shared.Instance.IsFirstLoad = false;
                        // The scan code and display name are saved only when non-blank; a blank
                        // value leaves the previously stored one in place.
                        if (SearchSelectedItem != null && !string.IsNullOrWhiteSpace(SearchSelectedItem.ScanCode))
                        {
                            Application.Current.Properties["ScanCodeValue"] = SearchSelectedItem.ScanCode;
                        }
                        if (SearchSelectedItem != null && !string.IsNullOrWhiteSpace(SearchSelectedItem.DisplayName))
                        {
                            Application.Current.Properties["ResourceDisplayName"] = SearchSelectedItem.DisplayName;
                        }
                        await Application.Current.SavePropertiesAsync();

                        // Completes a URL change from an earlier run by clearing the current and
                        // default users. DefaultUserId survives only if this run validated new
                        // credentials.
                        if (IsResetUserInformation)
                        {
                            Shared.Instance.User = null;
                            Shared.Instance.DefaultUser = null;
                            if (!IsAPIUsernamePasswordUpdated)
                            {
                                Shared.Instance.DefaultUserId = null;
                            }
                            IsResetUserInformation = false;
                        }

                        if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                        {
                            System.Version currentVersion = new System.Version(Shared.Instance.WebAppVersion);
                            System.Version newVersion = new System.Version("8.3.0.0");
                            if (currentVersion >= newVersion)
                            {
                                await GetAppSettings();
                            }
                            else
                            {
                                this.ResetToDefaultColor();
                            }
                        }
                        // Leaves the page only after the resource, the properties and the display
                        // settings are in place.
                        PageHelper.RedirectToHome();
                    }
                }
                else
                {
                    // The same resource is still selected, so only the default sign-in and the
                    // display settings are refreshed. A lone user name or a lone password is
                    // rejected.
                    if (string.IsNullOrWhiteSpace(UserName) != string.IsNullOrWhiteSpace(Password))
                    {
                        await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Admin_Incomplete_Credential, MessageConstants.Alert_OK);
                        return;
                    }

                    if (!string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password))
                    {
                        // A failed sign-in shows an alert and keeps the page open. Success stores
                        // the id, refreshes the settings and redirects.
                        var defaultUserId = await ValidateUser();
                        if (!string.IsNullOrWhiteSpace(defaultUserId))
                        {
                            Shared.Instance.DefaultUserId = defaultUserId;

                            if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                            {
                                System.Version currentVersion = new System.Version(Shared.Instance.WebAppVersion);
                                System.Version newVersion = new System.Version("8.3.0.0");
                                if (currentVersion >= newVersion)
                                {
                                    await GetAppSettings();
                                }
                                else
                                {
                                    this.ResetToDefaultColor();
                                }
                            }

                            PageHelper.RedirectToHome();
                        }
                        else
                        {
                            await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Admin_Invalid_Credential, MessageConstants.Alert_OK);
                        }
                    }
                    else
                    {
                        // With no credentials entered, the display settings are refreshed and the
                        // app returns home through ReSetToHome rather than RedirectToHome.
                        if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                        {
                            System.Version currentVersion = new System.Version(Shared.Instance.WebAppVersion);
                            System.Version newVersion = new System.Version("8.3.0.0");
                            if (currentVersion >= newVersion)
                            {
                                await GetAppSettings();
                            }
                            else
                            {
                                this.ResetToDefaultColor();
                            }
                        }
                        PageHelper.ReSetToHome();
                    }
                }
            }
        }

        /// <summary>
        /// Puts fixed colours into the in-memory resource dictionary for web apps older than
        /// 8.3.0.0. Unlike GetAppSettings, it writes nothing to the persisted Properties.
        /// </summary>
        void ResetToDefaultColor()
        {
            Application.Current.Resources["HeaderBackgroundColor"] = Color.FromHex("#60e546");
            Application.Current.Resources["FreeBackgroundColor"] = Color.FromHex("#60e546");
            Application.Current.Resources["BusyBackgroundColor"] = Color.FromHex("#ff3333");
            Application.Current.Resources["BackgroundColor"] = Color.FromHex("#171b33");
            Application.Current.Resources["BackgroundColor2"] = Color.FromHex("#0e101f");
            Application.Current.Resources["ButtonColor"] = Color.FromHex("#f3f2f0");
            Application.Current.Resources["ButtonTextColor"] = Color.Black;
            Application.Current.Resources["MainBodyTextColor"] = Color.White;
            Application.Current.Resources["TopPanelTextColor"] = Color.White;
        }

        /// <summary>
        /// Stops the polling timer, if it exists, when the page goes away.
        /// </summary>
        public override void OnDisappearing()
        {
            base.OnDisappearing();
            if (checkServerStatusTimer != null)
            {
                checkServerStatusTimer.Stop();
            }
        }

        /// <summary>
        /// Waits before it starts polling. For example, at second 15 of the current minute the
        /// delay is 225 seconds. Returning false makes Device.StartTimer fire only once, and that
        /// single tick creates the repeating ExtendedTimer.
        /// </summary>
        void CheckInternetStatus()
        {
            Device.StartTimer(
                TimeSpan.FromSeconds(240 - DateTime.Now.Second),
                () =>
                {
                    checkServerStatusTimer?.Stop();
                    // Any earlier timer is stopped before it is replaced. Each tick checks the
                    // server in the background, and only while a URL has been typed.
                    checkServerStatusTimer = new ExtendedTimer(
                        TimeSpan.FromSeconds(Shared.Instance.RefreshFrequencySeconds),
                            () =>
                            {
                                if (!string.IsNullOrEmpty(ApiBaseURL))
                                {
                                    Task.Run(async () => await CheckServerStatus(ApiBaseURL));
                                }
                            }, true);
                    checkServerStatusTimer.Stop();
                    checkServerStatusTimer.Start();
                    return false;
                });
        }

        /// <summary>
        /// Starts by clearing every failure flag and message, so the new check decides what
        /// OnLanguageChanged and the page show.
        /// </summary>
        async Task CheckCompatibility_Clicked()
        {
            Shared.Instance.IsInCorrectURLConnectionFailed = false;
            Shared.Instance.IsCompatibilityError = false;
            Shared.Instance.IsCompatibilityNotSupported = false;
            Shared.Instance.IsAdminApiURLConnectionFailed = false;
            CustomeMessage = "";
            WarningMessage = "";
            IsBusy = true;

            // When no URL is active yet, the typed one becomes active. A different URL that is
            // already active is left alone here; only Update_Clicked replaces it.
            if (string.IsNullOrEmpty(Shared.Instance.ApiUrl))
            {
                Shared.Instance.ApiUrl = ApiBaseURL;
            }
            else if (ApiBaseURL == Shared.Instance.ApiUrl)
            {
                Shared.Instance.ApiUrl = ApiBaseURL;
            }

            Uri uriResult;
            var result = Uri.TryCreate(ApiBaseURL, UriKind.Absolute, out uriResult) && uriResult != null && !string.IsNullOrWhiteSpace(uriResult.AbsoluteUri);
            // IsBusy is cleared before the alert, because this return skips the reset at the end.
            if (!result)
            {
                IsBusy = false;
                await DisplayAlertMessage(MessageConstants.Alert_Heading, MessageConstants.Admin_ApiURLNotValid, MessageConstants.Alert_OK);
                return;
            }
            // The version and compatibility calls run only when CheckServerStatus returns false.
            if (!await this.CheckServerStatus(uriResult.AbsoluteUri))
            {
                await GetWebAppVersion(uriResult.AbsoluteUri);

                var apiResponse = await ValidateApiBaseUrlAndCompatibility(uriResult.AbsoluteUri);

                if (apiResponse.IsCompatible)
                {
                    VersionResponse = apiResponse;

                    // When the stored language is fr-CA, the local compatible text is shown;
                    // otherwise the server's message is used.
                    string selectedValue = string.Empty;
                    if (Preferences.ContainsKey("PreferedLanguage") && Preferences.Get("PreferedLanguage", "default_value") != null && Preferences.Get("PreferedLanguage", "default_value") != string.Empty)
                    {
                        selectedValue = Preferences.Get("PreferedLanguage", "default_value");
                    }
                    if (selectedValue == "fr-CA")
                    {
                        CustomeMessage = MessageConstants.AppCompatible;
                    }
                    else
                    {
                        CustomeMessage = apiResponse.Message;
                    }
                    IsLanguageDropDownVisible = true;
                    // A compatible server makes the language picker available and loads its list.
                    LoadLanguageValues();
                }
                else
                {
                    VersionResponse = apiResponse;
                    WarningMessage = apiResponse.Message;
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// After the user confirms, the credentials are cleared, the sign-in fields are hidden and
        /// RemoveDefaultUser is set for the next resource change. The stored default user is
        /// removed at once.
        /// </summary>
        async void RemoveUser_Tapped()
        {
            if (await Application.Current.MainPage.DisplayAlert(MessageConstants.Alert_Heading, MessageConstants.Admin_Remove_Credential, MessageConstants.Alert_OK, MessageConstants.Alert_Cancel))
            {
                UserName = string.Empty;
                Password = string.Empty;
                IsUsernameLayoutVisible = false;
                RemoveDefaultUser = true;
                Shared.Instance.DefaultUser = null;
                if (Application.Current.Properties.ContainsKey("DefaultUserId"))
                {
                    Application.Current.Properties.Remove("DefaultUserId");
                }
                // Through the setter, so the id it caches goes too and the removal is saved.
                Shared.Instance.DefaultUserId = null;
            }
        }

        /// <summary>
        /// Applies the picked language: it stores the preference, sets the culture, rebuilds the
        /// message constants and notifies the language service, to which this view model is
        /// subscribed.
        /// </summary>
        void LanguageSelectedChangedAsyc()
        {
            try
            {
                // Matches by CountryId so that the entry from the bound list is used, not the
                // SelectedLanguage object itself.
                var SelectedValue = LanguageListData.FirstOrDefault(x => x.CountryId == SelectedLanguage.CountryId);
                if (SelectedValue != null)
                {
                    Preferences.Set("PreferedLanguage", SelectedValue.CountryId);
                    // CultureInfo.GetCultureInfo throws for unknown names. The catch reports that,
                    // like any other failure here, and clears IsBusy.
                    LocalizationResourceManager.Instance.SetCulture(CultureInfo.GetCultureInfo(SelectedValue.CountryId));
                    MessageConstants.Refresh();
                    App.LanguageService.ChangeLanguage();
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Prepares the page on each display: it loads the saved URL, sets the first-load layout
        /// and the switch states, then starts polling.
        /// </summary>
        public override void InitializePage()
        {
            base.InitializePage();
            OverlayMessage = MessageConstants.API_Internet_Error;
            var apiBaseValue = string.Empty;
            // The saved URL is used only when the key exists and its text is non-empty; otherwise
            // ApiBaseURL starts empty.
            if (Application.Current.Properties.ContainsKey("ApiBaseUrl") && !string.IsNullOrEmpty(Application.Current.Properties["ApiBaseUrl"].ToString()))
            {
                apiBaseValue = Convert.ToString(Application.Current.Properties["ApiBaseUrl"]);
            }
            ApiBaseURL = apiBaseValue;
            // On a first load, the resource, logout and home controls are hidden and smart booking
            // is switched on by default.
            if (Shared.Instance.IsFirstLoad)
            {
                IsResourceLayoutVisible = false;
                IsLogoutVisible = false;
                IsHomeVisible = false;
                Preferences.Set("Smartbooking", "true");
            }
            StatusText = KioskModeStatus ? MessageConstants.On:MessageConstants.Off;
            SmartText = Preferences.Get("Smartbooking", "").ToLower() == "true" ? MessageConstants.On : MessageConstants.Off;
            // Assigning this runs sbtLock_Toggled, which writes the preference again and replaces
            // the SmartText set on the line above with the localized resource string.
            SmartBookingModeStatus = Preferences.Get("Smartbooking", "").ToLower() == "true";
            IsUsernameLayoutVisible = Shared.Instance.DefaultUser != null;

            // Polling starts last, so its first tick reads the ApiBaseURL that has just been
            // loaded.
            CheckInternetStatus();
        }
        #endregion
    }
}
