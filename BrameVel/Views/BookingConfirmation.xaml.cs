/*
 * Shows the confirmation page after a booking. The parameterless constructor loads the XAML and,
 * on a device whose model matches the shared NeatPad string, resizes the frame, padding, fonts and
 * home button. The second constructor chains to it, fills a fresh view model from the new booking
 * and binds it. The home button resets navigation to the home page.
 */
using System;
using BrameVel.Models;
using BrameVel.Utilities;
using BrameVel.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingConfirmation : ContentPage
    {
        BookingConfirmationViewModel bookingviewModel;
        public BookingConfirmation()
        {
            InitializeComponent();

            string deviceModel = DeviceInfo.Model;
            // The whitespace check keeps Equals from being called on a null model.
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
        /// Chaining to this() runs InitializeComponent first, so home exists before its handler is
        /// attached.
        /// </summary>
        public BookingConfirmation(NewBookingViewModel newBookingViewModel, bool isCancelation) : this()
        {
            bookingviewModel = new BookingConfirmationViewModel();
            // Set when either the caller asks for it or the user cannot cancel, e.g. isCancelation
            // false with CanCancel false gives true.
            bookingviewModel.IsCancellation = isCancelation || !Shared.Instance.User.CanCancel;
            bookingviewModel.ConfirmationMessage = MessageConstants.Booking_Confirmation_Message;
            bookingviewModel.BookingReferenceNumber = newBookingViewModel.NewBooking.ReferenceNumber;
            home.Clicked += new SingleClick(Home_Clicked).Click;
            this.BindingContext = bookingviewModel;
        }

        private void Home_Clicked(object sender, EventArgs e)
        {
            PageHelper.ReSetToHome();
        }
    }
}
