/*
 * Shows a booking confirmation with a message and the booking's reference number, and returns to
 * home when the home button is tapped. The parameterless constructor builds the controls and
 * resizes them for one device model; the two-argument constructor runs it first, then binds a
 * confirmation view model.
 */
using BrameVel.Models;
using BrameVel.Utilities;
using BrameVel.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingDetailsConfirmation : ContentPage
    {
        #region Private Variable
        private ViewModels.BookingViewModel _bookingViewModel;
        private BookingDetailConfirmationPage.BookingDetailConfirmationViewModel viewModel;
        #endregion Private Variable

        public BookingDetailsConfirmation()
        {
            InitializeComponent();
            home.Clicked += new SingleClick(Home_Clicked).Click;

            var deviceModel = DeviceInfo.Model;
            // The whitespace check stops Equals being called on a null model, and only an exact
            // match gets the smaller layout.
            if (!string.IsNullOrWhiteSpace(deviceModel) && deviceModel.Equals(Shared.Instance.NeatPadString))
            {
                MasterFrame.HeightRequest = 400;
                successimgStack.Padding = new Thickness(40, 5, 30, 0);

                lblThankyou.FontSize = 25;
                confirmationmessageValue.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                lblbookingReferenceId.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                bookingRef.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                home.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                home.HeightRequest = 40;
                home.WidthRequest = 130;
            }
        }

        /// <summary>
        /// this() runs first, so the controls exist before binding; bookingViewModel and its
        /// Booking must be non-null or the reference lookup throws.
        /// </summary>
        public BookingDetailsConfirmation(BookingViewModel bookingViewModel, string message) : this()
        {
            _bookingViewModel = bookingViewModel;
            viewModel = new BookingDetailConfirmationPage.BookingDetailConfirmationViewModel();

            viewModel.ConfirmationMessage = message;
            viewModel.BookingReferenceNumber = _bookingViewModel.Booking.ReferenceNumber;

            // Binding is set last, so both values are already present when the labels first bind.
            this.BindingContext = viewModel;
        }

        void Home_Clicked(object sender, EventArgs e)
        {
            PageHelper.ReSetToHome();
        }
    }
}
