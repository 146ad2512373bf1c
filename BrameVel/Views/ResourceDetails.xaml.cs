/*
 * Shows the details of the resource currently held in the shared model instance. The constructor
 * binds the page to that resource, shrinks paddings, fonts and sizes when the device model matches
 * the shared NeatPad string, and loads the resource image from the API. Each time the page
 * appears, the timeline is refreshed. Feature icons are rebuilt in code whenever their layout's
 * binding context changes, and the home button resets navigation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using BrameVel.Contracts;
using BrameVel.Models;
using BrameVel.Utilities;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace BrameVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourceDetails : ContentPage
    {
        private IDeviceOrientation device;
        public ResourceDetails()
        {
            InitializeComponent();

            // The page reads whichever resource is selected at construction time; later changes to
            // the shared Resource property do not rebind it.
            BindingContext = Models.Shared.Instance.Resource;

            var deviceModel = DeviceInfo.Model;
            // The compact layout applies only on an exact, case-sensitive match of the model
            // string; a null or blank model keeps the default XAML sizes.
            if (!string.IsNullOrWhiteSpace(deviceModel) && deviceModel.Equals(Models.Shared.Instance.NeatPadString))
            {
                RootGrid.Padding = new Thickness(20, 8, 20, 0d);
                imgRoom.HeightRequest = 130;

                FeatureIconStack.Padding = new Thickness(7, 7, 7, 7);
                DisplayNameValue.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                ResourceAddressValue.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                CapacityValue.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                lblAuthorizationRequired.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                lblOverview.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                NotesValue.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

                btnHome.HeightRequest = 40;
                btnHome.WidthRequest = 100;
                btnHome.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            }

            if (!string.IsNullOrEmpty(Models.Shared.Instance.Resource.ImageFileUrl))
            {
                // For example, the file name is appended after ApiUrl plus "/api/Image/Resource/".
                // With caching off, the image is fetched again each time rather than reused.
                string imgurl = Models.Shared.Instance.ApiUrl + "/api/Image/Resource/" + Models.Shared.Instance.Resource.ImageFileUrl;
                imgRoom.Source = new UriImageSource { Uri = new Uri(imgurl), CachingEnabled = false };
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refreshing here, not in the constructor, updates the timeline on every return to the
            // page.
            timeline.Refresh();
        }

        private void FeatureLayout_BindingContextChanged(object sender, EventArgs e)
        {
            var layout = sender as StackLayout;
            // Clearing first stops icons from piling up across repeated binding changes, and
            // leaves the row empty when the new context is not a non-empty list.
            layout.Children.Clear();

            List<FeatureIcon> featureIcons = layout.BindingContext as List<FeatureIcon>;
            var imgConv = new BrameVel.Utilities.ImageSourceConverter();


            if (featureIcons != null && featureIcons.Count > 0)
            {
                foreach (var featureIcon in featureIcons)
                {
                    var imgPath = Models.Shared.Instance.ApiUrl + "/api/Image/FeatureIcons/" + featureIcon.ImageFileUrl;
                    // The converter is called directly with the built URL, because these images
                    // are created in code rather than bound in XAML.
                    var imgSource = (ImageSource)imgConv.Convert(imgPath, null, null, CultureInfo.CurrentCulture);

                    layout.Children.Add(
                             new Image
                             {
                                 VerticalOptions = LayoutOptions.Start,
                                 HorizontalOptions = LayoutOptions.Center,
                                 HeightRequest = 25,
                                 WidthRequest = 25,
                                 Aspect = Aspect.AspectFit,
                                 Source = imgSource,
                             }
                          );
                }
            }
        }

        private async void Home_Clicked(object sender, EventArgs e)
        {
            PageHelper.ReSetToHome();
        }
    }
}
