namespace BrameVel.ViewModels
{
    using BrameVel.Models;
    using BrameVel.Services;
    using System.Threading.Tasks;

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
        /// Signs the entered user in; on success the user becomes the current user.
        /// </summary>
        public async Task<bool> ValidateUser()
        {
            var response = await SignIn(UserName, Password).ConfigureAwait(false);
            if (response != null)
            {
                Shared.Instance.User = response;
                return true;
            }
            return false;
        }
    }
}
