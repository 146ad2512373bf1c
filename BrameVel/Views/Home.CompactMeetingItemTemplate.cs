/*
 * Builds, in code, the view for one meeting row of a Xamarin.Forms list: a ViewCell holding a
 * vertical stack with a time line (a colored bar, then the start and end times) and a host block
 * (the title with a right-aligned arrow, then the host line). Bindings read StartTime, EndTime,
 * Title, Host, LblHostVisible and IsCurrentMeeting from each row's binding context. Converters and
 * the bar color come from FindResource, which searches the elements in parentValues before the
 * application's resources. parentValues should therefore be set before LoadDataTemplate runs if
 * page-level resources are to win.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BrameVel.Views
{
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Each LoadDataTemplate call creates all-new elements, so cells returned by separate calls
        /// share no views.
        /// </summary>
        private sealed class CompactMeetingItemTemplate
        {
            /// <summary>
            /// The elements whose resources FindResource searches, nearest first.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                ViewCell listTemplateCell = new ViewCell();
                // Registering ListTitle in a scope owned by this cell keeps each row's named label
                // apart from the labels in other rows.
                NameScope nameScopeOfListTemplateCell = new NameScope();
                NameScope.SetNameScope(listTemplateCell, nameScopeOfListTemplateCell);

                Label listTitle = new Label();
                ((INameScope)nameScopeOfListTemplateCell).RegisterName("ListTitle", listTitle);
                // A freshly created Label has no StyleId, so in practice this always sets it to
                // the registered name.
                if (listTitle.StyleId == null)
                {
                    listTitle.StyleId = "ListTitle";
                }

                StackLayout listTemplateStack = new StackLayout();
                listTemplateStack.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The visibility of the whole row comes from IsCurrentMeeting passed through the
                // booleanNotConverter resource.
                listTemplateStack.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsCurrentMeeting", converter: (IValueConverter)FindResource("booleanNotConverter")));
                listTemplateStack.Orientation = StackOrientation.Vertical;
                // OnPlatform converts implicitly to Thickness: Android gets 16 above the row,
                // while iOS gets 5 below it plus 5 of padding above and below.
                listTemplateStack.Margin = new OnPlatform<Thickness> { Android = new Thickness(0, 16, 0, 0), iOS = new Thickness(0, 0, 0, 5) };
                listTemplateStack.Padding = new OnPlatform<Thickness> { Android = new Thickness(0, 0, 0, 0), iOS = new Thickness(0, 5, 0, 5) };

                StackLayout stackInfo = new StackLayout();
                stackInfo.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackInfo.Orientation = StackOrientation.Horizontal;

                BoxView colorBar = new BoxView();
                // A key found nowhere makes the application ResourceDictionary indexer throw, and
                // a value of another type fails this cast.
                colorBar.BackgroundColor = (Color)FindResource("BusyBackgroundColor");
                colorBar.HeightRequest = 20;
                colorBar.VerticalOptions = LayoutOptions.Center;
                colorBar.WidthRequest = 5;
                stackInfo.Children.Add(colorBar);

                StackLayout stackDate = new StackLayout();
                stackDate.Padding = new Thickness(15, 0, 0, 0);
                stackDate.Orientation = StackOrientation.Horizontal;

                Label dateFromUTC = new Label();
                dateFromUTC.FontSize = 17;
                // A dynamic resource re-reads MainBodyTextColor whenever that resource changes,
                // unlike the one-time FindResource lookups.
                dateFromUTC.SetDynamicResource(Label.TextColorProperty, "MainBodyTextColor");
                // The "UTC" parameter goes to localTimeConverter along with StartTime. The end
                // time below is converted the same way.
                dateFromUTC.SetBinding(Label.TextProperty,
                    new Binding("StartTime", converter: (IValueConverter)FindResource("localTimeConverter"), converterParameter: "UTC"));
                stackDate.Children.Add(dateFromUTC);

                Label toLabel = new Label();
                toLabel.FontSize = 17;
                toLabel.SetDynamicResource(Label.TextColorProperty, "MainBodyTextColor");
                toLabel.Text = " - ";
                stackDate.Children.Add(toLabel);

                Label dateToUTC = new Label();
                dateToUTC.FontSize = 17;
                dateToUTC.SetDynamicResource(Label.TextColorProperty, "MainBodyTextColor");
                dateToUTC.SetBinding(Label.TextProperty,
                    new Binding("EndTime", converter: (IValueConverter)FindResource("localTimeConverter"), converterParameter: "UTC"));
                stackDate.Children.Add(dateToUTC);

                stackInfo.Children.Add(stackDate);
                listTemplateStack.Children.Add(stackInfo);

                StackLayout stackHost = new StackLayout();
                // The 25 left padding indents the host block past the time line, whose stackDate
                // uses 15.
                stackHost.Padding = new Thickness(25, 0, 0, 0);
                stackHost.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackHost.VerticalOptions = LayoutOptions.Start;

                StackLayout stackTitle = new StackLayout();
                stackTitle.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackTitle.Orientation = StackOrientation.Horizontal;

                listTitle.LineBreakMode = LineBreakMode.TailTruncation;
                listTitle.SetBinding(Label.TextProperty, new Binding("Title"));
                listTitle.FontSize = 20;
                listTitle.SetDynamicResource(Label.TextColorProperty, "MainBodyTextColor");
                listTitle.VerticalOptions = LayoutOptions.StartAndExpand;
                stackTitle.Children.Add(listTitle);

                // This transparent FillAndExpand box takes the spare width, pushing the arrow to
                // the right edge. listTitle's TailTruncation cuts a long title short rather than
                // wrapping it.
                BoxView spacer = new BoxView();
                spacer.BackgroundColor = Color.Transparent;
                spacer.HeightRequest = 1;
                spacer.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackTitle.Children.Add(spacer);

                Image arrow = new Image();
                arrow.HorizontalOptions = LayoutOptions.End;
                // The plain string "arrow" is turned into an ImageSource the same way a XAML
                // Source attribute would be.
                arrow.Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("arrow");
                arrow.HeightRequest = 20;
                arrow.WidthRequest = 20;
                stackTitle.Children.Add(arrow);

                stackHost.Children.Add(stackTitle);

                Label hostLabel = new Label();
                hostLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("LblHostVisible"));
                // stringFormat fills {0} with Host, so a host of "Ann" displays as "Host:   Ann".
                hostLabel.SetBinding(Label.TextProperty, new Binding("Host", stringFormat: "Host:   {0}"));
                hostLabel.FontSize = 18;
                hostLabel.SetDynamicResource(Label.TextColorProperty, "MainBodyTextColor");
                stackHost.Children.Add(hostLabel);

                listTemplateStack.Children.Add(stackHost);

                listTemplateCell.View = listTemplateStack;
                return listTemplateCell;
            }

            /// <summary>
            /// Walks parentValues in order and returns the first match. Entries that are not
            /// VisualElements, or that have no Resources, are skipped. For example, with [a cell
            /// lacking the key, a page holding it], the page's value is returned.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object value in parentValues)
                    {
                        if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object resource))
                        {
                            return resource;
                        }
                    }
                }
                // This fallback assumes Application.Current is set.
                return Application.Current.Resources[key];
            }
        }
    }
}
