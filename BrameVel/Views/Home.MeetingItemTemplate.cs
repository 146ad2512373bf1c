/*
 * Builds, in code, the list cell for one meeting on the Home page. The top row holds a colored bar
 * and the start and end times. Below it, an indented block holds the title with a trailing arrow
 * and a host line. CreateMeetingItemTemplate returns a DataTemplate whose factory runs for each
 * cell the list creates. That factory looks up its converters and colors through StaticResource.
 * The whole cell's visibility is bound to the item's IsCurrentMeeting through the
 * booleanNotConverter resource.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrameVel.ViewModels;
using BrameVel.Utilities;
using BrameVel.Models;
using Xamarin.Essentials;
namespace BrameVel.Views
{
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Returning true tells Xamarin.Forms the back press was handled, so the hardware back
        /// button does not leave this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        object StaticResource(string key)
        {
            // A key in the page's own Resources wins; only when it is absent there does the lookup
            // fall back to the application dictionary's indexer.
            return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
        }

        static Thickness PlatformThickness(Thickness android, Thickness ios)
        {
            if (Device.RuntimePlatform == Device.Android)
                return android;
            if (Device.RuntimePlatform == Device.iOS)
                return ios;
            // Any other platform gets default(Thickness), which is zero on all four sides.
            return default(Thickness);
        }

        static Label TimeLabel()
        {
            var label = new Label { FontSize = 25 };
            // Set as a dynamic resource so the text follows MainBodyTextColor if that resource is
            // replaced after the cell is built.
            label.SetDynamicResource(Label.TextColorProperty, "MainBodyTextColor");
            return label;
        }

        DataTemplate CreateMeetingItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // Resolved inside the factory, so the lookup repeats for every cell created rather
                // than once per template.
                var timeConverter = (IValueConverter)StaticResource("localTimeConverter");

                var startLabel = TimeLabel();
                // Start and end times both go through the same converter with the "UTC" parameter,
                // so they are formatted alike.
                startLabel.SetBinding(Label.TextProperty, new Binding("StartTime", converter: timeConverter, converterParameter: "UTC"));

                var separatorLabel = TimeLabel();
                separatorLabel.Text = " - ";

                var endLabel = TimeLabel();
                endLabel.SetBinding(Label.TextProperty, new Binding("EndTime", converter: timeConverter, converterParameter: "UTC"));

                var timeLayout = new StackLayout
                {
                    Padding = new Thickness(15, 0, 0, 0),
                    Orientation = StackOrientation.Horizontal
                };
                timeLayout.Children.Add(startLabel);
                timeLayout.Children.Add(separatorLabel);
                timeLayout.Children.Add(endLabel);

                // The bar color is cast and copied once at cell creation, so unlike the dynamic
                // text colors it does not follow later resource changes.
                var busyBar = new BoxView
                {
                    BackgroundColor = (Color)StaticResource("BusyBackgroundColor"),
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 5
                };

                var timeRow = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                timeRow.Children.Add(busyBar);
                timeRow.Children.Add(timeLayout);

                var listTitle = new Label
                {
                    StyleId = "ListTitle",
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                listTitle.SetBinding(Label.TextProperty, "Title");
                listTitle.SetDynamicResource(Label.TextColorProperty, "MainBodyTextColor");

                // The transparent FillAndExpand spacer takes the free width, pushing the arrow
                // image to the row's right edge.
                var spacer = new BoxView
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var arrowImage = new Image
                {
                    HorizontalOptions = LayoutOptions.End,
                    Source = (ImageSource)new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("arrow")
                };

                var titleRow = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                titleRow.Children.Add(listTitle);
                titleRow.Children.Add(spacer);
                titleRow.Children.Add(arrowImage);

                var hostCaption = new Span { FontAttributes = FontAttributes.None };
                // The translation markup extension is used outside XAML by calling ProvideValue
                // directly with a null service provider. The binding it returns supplies the
                // localized caption for the Lb_Host key.
                hostCaption.SetBinding(Span.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "Lb_Host" }).ProvideValue(null));
                var hostValue = new Span();
                hostValue.SetBinding(Span.TextProperty, "Host");
                var hostText = new FormattedString();
                hostText.Spans.Add(hostCaption);
                // A literal separator sits between the two bound spans, so caption C and host H
                // render as "C:   H".
                hostText.Spans.Add(new Span { Text = ":   " });
                hostText.Spans.Add(hostValue);

                var hostLabel = new Label { FormattedText = hostText };
                // Each item decides through LblHostVisible whether the host line shows at all.
                hostLabel.SetBinding(VisualElement.IsVisibleProperty, "LblHostVisible");
                hostLabel.SetDynamicResource(Label.TextColorProperty, "MainBodyTextColor");

                var detailsLayout = new StackLayout
                {
                    Padding = new Thickness(25, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };
                detailsLayout.Children.Add(titleRow);
                detailsLayout.Children.Add(hostLabel);

                var itemLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Margin = PlatformThickness(new Thickness(0, 25, 0, 0), new Thickness(0, 0, 0, 5)),
                    Padding = PlatformThickness(new Thickness(0), new Thickness(0, 5, 0, 5))
                };
                itemLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCurrentMeeting", converter: (IValueConverter)StaticResource("booleanNotConverter")));
                itemLayout.Children.Add(timeRow);
                itemLayout.Children.Add(detailsLayout);

                // The layout is wrapped in a ViewCell because a list item template has to produce
                // a Cell, not a bare View.
                return new ViewCell { View = itemLayout };
            });
        }
    }
}
