/*
 * Shows a login form whose entered credentials are checked through LoginViewModel; on success it
 * loads the user's roles, opens the page chosen by the redirect target, then takes itself off the
 * navigation stack. The constructor that takes a redirect target first runs the parameterless one
 * for layout and entry animations, then resolves the view model, stores the target, booking id and
 * caller action, and wires both buttons. Leaving through the Back button or the hardware back
 * button puts Shared.Instance.User back to the default user.
 */
using BrameVel.Models;
using BrameVel.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonServiceLocator;
using static BrameVel.Utilities.Enums;
using BrameVel.Utilities;

namespace BrameVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Assigned only by the redirect constructor; a page built with the parameterless
        /// constructor has no view model and no button handlers.
        /// </summary>
        readonly LoginViewModel ViewModel;
        PageEnum _redirectToPage;
        CallerAction _fromAction;
        string _bookingId;

        public Login()
        {
            InitializeComponent();
            userName.Focused += userNameEntry_Focused;
            password.Focused += passwordEntry_Focused;
            userName.Unfocused += UsernameEntry_Unfocused;
            password.Unfocused += PasswordEntry_Unfocused;
            var deviceModel = DeviceInfo.Model;
            // The larger padding, logo and button sizes apply only when the device model exactly
            // matches the shared string; otherwise the XAML sizes stay.
            if (!string.IsNullOrWhiteSpace(deviceModel) && deviceModel.Equals(Shared.Instance.NeatPadString))
            {
                //Logo
                logoStack.Padding = new Thickness(30, 30, 30, 30);
                logo.HeightRequest = 85;
                logo.WidthRequest = 85;

                //UserName Stack
                userNameStack.Padding = new Thickness(30, 0, 30, 0);

                //Password Stack
                passwordStack.Padding = new Thickness(30, 0, 30, 0);

                //ActionButton Stack
                actionbuttonStack.Padding = new Thickness(30, 0, 30, 0);
                Back.HeightRequest = 40;
                Back.WidthRequest = 100;
                Back.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                Submit.HeightRequest = 40;
                Submit.WidthRequest = 100;
                Submit.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor, so layout and focus handlers are set up before
        /// the view model is bound.
        /// </summary>
        public Login(PageEnum redirectTo, string bookingId = null, CallerAction fromAction = CallerAction.None) : this()
        {
            ViewModel = ServiceLocator.Current.GetInstance<LoginViewModel>();
            _redirectToPage = redirectTo;
            _fromAction = fromAction;
            _bookingId = bookingId;
            Submit.Clicked += new SingleClick(Submit_Clicked).Click;
            Back.Clicked += new SingleClick(Back_Clicked).Click;
            BindingContext = ViewModel;
        }

        async void Submit_Clicked(object sender, System.EventArgs e)
        {
            // Blank fields skip the ValidateUser call and go straight to the invalid-credentials
            // message.
            bool isLoginSuccess = !string.IsNullOrWhiteSpace(userName.Text) && !string.IsNullOrWhiteSpace(password.Text);
            if (isLoginSuccess)
            {
                isLoginSuccess = await ViewModel.ValidateUser();
            }

            if (isLoginSuccess)
            {
                // Roles are loaded before the switch because the CanBook and IsAdmin checks read
                // Shared.Instance.User.
                await ViewModel.GetUserRoles();
                switch (_redirectToPage)
                {
                    case PageEnum.RoomDetail:
                        await Navigation.PushAsync(new BookingDetails(_bookingId, _fromAction));
                        break;
                    case PageEnum.SmartBooking:
                        if (Shared.Instance.User.CanBook)
                        {
                            await Navigation.PushAsync(new ResourceBooking());
                        }
                        else
                        {
                            await DisplayAlert(MessageConstants.Alert_Heading, MessageConstants.Login_NotAdmin, MessageConstants.Alert_OK);
                        }
                        break;
                    case PageEnum.Settings:
                        if (Shared.Instance.User.IsAdmin)
                        {
                            await Navigation.PushAsync(new Settings());
                        }
                        else
                        {
                            await DisplayAlert(MessageConstants.Alert_Heading, MessageConstants.Login_NotAdmin, MessageConstants.Alert_OK);
                        }
                        break;
                }
                // Runs after every successful login, including when a role alert was shown or the
                // target matched no case. Removing the page means Back on the pushed page does not
                // return here.
                Navigation.RemovePage(this);
            }
            else
            {
                ViewModel.ErrorMessage = MessageConstants.Login_InValidUserNameAndPassword;
            }
        }

        /// <summary>
        /// Restores the default user before resetting to home.
        /// </summary>
        void Back_Clicked(object sender, System.EventArgs e)
        {
            Shared.Instance.User = Shared.Instance.DefaultUser;
            PageHelper.ReSetToHome();
        }

        void userNameEntry_Focused(object sender, FocusEventArgs e)
        {
            // Moves the root frame up 200 units over 300 ms when an entry gains focus; the unfocus
            // handlers return it to 0 the same way.
            frmRoot.TranslateTo(0, -200, 300, Easing.SinInOut);
        }
        void passwordEntry_Focused(object sender, FocusEventArgs e)
        {
            frmRoot.TranslateTo(0, -200, 300, Easing.SinInOut);
        }
        void UsernameEntry_Unfocused(object sender, FocusEventArgs e)
        {
            frmRoot.TranslateTo(0, 0, 300, Easing.SinInOut);
        }
        void PasswordEntry_Unfocused(object sender, FocusEventArgs e)
        {
            frmRoot.TranslateTo(0, 0, 300, Easing.SinInOut);
        }

        protected override bool OnBackButtonPressed()
        {
            // Restores the default user, then lets the base class decide whether the back press is
            // handled.
            Shared.Instance.User = Shared.Instance.DefaultUser;
            return base.OnBackButtonPressed();
        }
    }
}
