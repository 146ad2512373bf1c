namespace BrameVel.ViewModels
{
    using BrameVel.Models;
    using BrameVel.Services;
    using BrameVel.Utilities;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    /// <summary>
    /// Signs a user in on the panel; on success the user becomes the current user.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        private string _errorMessage;

        public string UserName { get; set; }

        public string Password { get; set; }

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

        public LoginViewModel(IApiHelper apiHelper)
        {
            _apiHelper = apiHelper;
        }

        /// <summary>
        /// The password is encrypted before sending; on success the role and primary property are
        /// kept for the rights lookup.
        /// </summary>
        public async Task<bool> ValidateUser()
        {
            IsBusy = true;
            const string url = "/api/Account/Login";
            var info = new
            {
                userName = UserName,
                password = Cryptography.Encrypt(Password),
                isRememberMe = false
            };
            var response = await _apiHelper.PostJsonAsync<object, User>(url, info).ConfigureAwait(false);
            IsBusy = false;
            if (response != null && response.IsAuthenticated)
            {
                Application.Current.Properties["RoleId"] = response.RoleId;
                Application.Current.Properties["PrimaryPropertyId"] = response.PrimaryPropertyId;
                Shared.Instance.User = response;
                return true;
            }
            return false;
        }
    }
}
