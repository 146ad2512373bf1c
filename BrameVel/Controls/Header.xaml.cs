using System;
using System.Collections.Generic;
using BrameVel.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Version = System.Version;

namespace BrameVel.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Header : ContentView
    {
        public Header()
        {
            // Must run first, because it creates the named elements (timeLabel, barCode and the
            // rest) that every later line touches.
            InitializeComponent();
               // Each header constructs its own TimerViewModel as the source for its XAML
               // bindings.
               BindingContext = new ViewModels.TimerViewModel(); 

            string currentDevice = DeviceInfo.Model;
            // On the model matching NeatPadString the sizes are fixed. lblToday and endBoxview are
            // adjusted only on this path and otherwise keep their XAML values.
            if (!string.IsNullOrWhiteSpace(currentDevice) && currentDevice.Equals(Shared.Instance.NeatPadString))
            {
                timeLabel.FontSize = 50;
                resourceNameLabel.FontSize = 40;
                lblToday.FontSize = 20;
                endBoxview.HeightRequest = 6;
            }
            else
            {
                DisplayInfo displayInfo = DeviceDisplay.MainDisplayInfo;
                // The diagonal is in device-independent units, found by dividing pixels by
                // density. For a 1280 by 800 display at density 1, sqrt(1280² + 800²) ≈ 1509.4,
                // which gives a resource name font of about 59.2 and a time font of about 70.2.
                double displayDiagonal = Math.Sqrt(Math.Pow(displayInfo.Width / displayInfo.Density, 2) + Math.Pow(displayInfo.Height / displayInfo.Density, 2));
                double headerResourceNameLabelFont = displayDiagonal / 25.5;
                double headerTimeLabelFont = displayDiagonal / 21.5;
                resourceNameLabel.FontSize = headerResourceNameLabelFont;
                timeLabel.FontSize = headerTimeLabelFont;
            }
            // Without a web app version the barcode parts stay hidden. System.Version throws on a
            // string that is not a dotted version number, so any non-blank value must be well
            // formed.
            if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
            {

                var apiVersion = new Version(Shared.Instance.WebAppVersion);
                var panelSupported = new Version("8.3.0.0");
                if (apiVersion >= panelSupported)
                {
                   ShowQRCode();

                }//api version is lower than the target version
                else
                {
                    // Below the supported version all three barcode elements are hidden, including
                    // barcodeStack, which ShowQRCode would otherwise set on its own.
                    barCode.IsVisible = false;
                    barCodeDivider.IsVisible = false;
                    barcodeStack.IsVisible = false;

                }
            }
            else
            {
                barCode.IsVisible = false;
                barCodeDivider.IsVisible = false;
                barcodeStack.IsVisible = false;
            }

            // The header is the subscriber, so the message centre holds it weakly and its
            // subscription goes when the discarded header does.
            MessagingCenter.Subscribe<string, string>(this, "UpdateValues", (sender, args) =>
            {
                if (!string.IsNullOrWhiteSpace(Shared.Instance.WebAppVersion))
                {

                    var apiVersion = new Version(Shared.Instance.WebAppVersion);
                    var panelSupported = new Version("8.3.0.0");
                    if (apiVersion >= panelSupported)
                    {
                        // ShowQRCode changes UI elements, so it is queued onto the main thread. An
                        // empty args leaves the current barcode state exactly as it was.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if(!string.IsNullOrEmpty(args)) {
                                ShowQRCode();
                            }
                            });                   
                    }//api version is lower than the target version
                    else
                    {
                        barCode.IsVisible = false;
                        barCodeDivider.IsVisible = false;
                        barcodeStack.IsVisible = false;
                    }
                }
                else
                {
                    barCode.IsVisible = false;
                    barCodeDivider.IsVisible = false;
                    barcodeStack.IsVisible = false;
                }
            });
        }

        /// <summary>
        /// Makes two independent decisions. barCode and its divider need a scan code plus
        /// PanelDisplayQRcode equal to "true" in any letter case, while barcodeStack depends only
        /// on PanelQRcodePlacement.
        /// </summary>
        private void ShowQRCode(){
            // A non-empty ScanCodeValue in the application properties takes precedence. The
            // resource's ScanCode is consulted only when that key is missing or empty.
            if (Application.Current.Properties.ContainsKey("ScanCodeValue") && 
                           !string.IsNullOrEmpty(Application.Current.Properties["ScanCodeValue"].ToString()))
            {
                  
                if (Application.Current.Properties.ContainsKey("PanelDisplayQRcode") &&
                       !string.IsNullOrEmpty(Application.Current.Properties["PanelDisplayQRcode"].ToString()))
                {
                    // ToLower makes "True" and "TRUE" count as enabled; any other non-empty value
                    // hides the barcode and divider.
                    if (Application.Current.Properties["PanelDisplayQRcode"].ToString().ToLower().Equals("true"))
                    {
                        barCode.IsVisible = true;
                        barCodeDivider.IsVisible = true;

                        barCode.BarcodeValue = Application.Current.Properties["ScanCodeValue"].ToString();
                    }
                    else
                    {
                        barCode.IsVisible = false;
                        barCodeDivider.IsVisible = false;
                    }
                }
                else
                {
                    barCode.IsVisible = false;
                    barCodeDivider.IsVisible = false;
                }
            }
            else if (Shared.Instance.Resource != null && !string.IsNullOrWhiteSpace(Shared.Instance.Resource.ScanCode))
            {
                

                if (Application.Current.Properties.ContainsKey("PanelDisplayQRcode") &&
                    !string.IsNullOrEmpty(Application.Current.Properties["PanelDisplayQRcode"].ToString()))
                {
                    if (Application.Current.Properties["PanelDisplayQRcode"].ToString().ToLower().Equals("true"))
                    {
                        barCode.IsVisible = true;
                        barCodeDivider.IsVisible = true;
                        barCode.BarcodeValue = Shared.Instance.Resource.ScanCode;
                    }
                    else
                    {
                        barCode.IsVisible = false;
                        barCodeDivider.IsVisible = false;
                    }
                }
                else
                {
                    barCode.IsVisible = false;
                    barCodeDivider.IsVisible = false;
                }

            }
            else
            {
                barCode.IsVisible = false;
                barCodeDivider.IsVisible = false;
            }



            if (Application.Current.Properties.ContainsKey("PanelQRcodePlacement") && 
                !string.IsNullOrEmpty(Application.Current.Properties["PanelQRcodePlacement"].ToString())){
                // Unlike the display flag, this comparison is exact and case-sensitive, and it
                // compares the stored object with the string. Only a string value of exactly "Top
                // Header Panel" shows the container.
                if(Application.Current.Properties["PanelQRcodePlacement"].Equals("Top Header Panel")){
                    barcodeStack.IsVisible = true;

                } else {
                    barcodeStack.IsVisible = false;

                }

            } else {
                barcodeStack.IsVisible = false;
            }
        }

        /// <summary>
        /// Rebuilds the icon row from scratch on every binding context change. Clearing first stops
        /// repeated changes from stacking duplicate icons, and a context that is not a non-empty
        /// List&lt;FeatureIcon&gt; leaves the row empty.
        /// </summary>
        private void FeatureLayout_BindingContextChanged(object sender, EventArgs e)
        {
            var layout = sender as StackLayout;
            layout.Children.Clear();
            var featureIcons = layout.BindingContext as List<FeatureIcon>;
            if (featureIcons != null && featureIcons.Count > 0)
            {
                // Icons without a Material name load an image whose source is ApiUrl, the fixed
                // path /api/Image/FeatureIcons/ and ImageFileUrl joined in that order, shown at 25
                // by 25.
                foreach (var featureIcon in featureIcons)
                {
                    // Use IconFont label if Material icon is available.
                    if (string.IsNullOrEmpty(featureIcon.ResourceFeatureMaterialIconName))
                    {
                        // Use Image if Material icon is not available.
                        layout.Children.Add(new Image
                        {
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.Center,
                            HeightRequest = 25,
                            WidthRequest = 25,
                            Aspect = Aspect.AspectFit,
                            Source = Shared.Instance.ApiUrl + "/api/Image/FeatureIcons/" + featureIcon.ImageFileUrl,
                        });
                    }
                    else
                    {
                        // The Material icon name becomes the label text in the font family named
                        // "Material", sized 28.
                        layout.Children.Add(new Label
                        {
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.Center,
                            FontSize = 28.0,
                            Text = featureIcon.ResourceFeatureMaterialIconName,
                            FontFamily = "Material"
                        });
                    }
                }
            }
        }
    }
}
