/*
 * Builds the settings page in code and hands its logic to a view model. The constructor gives the
 * search list a row template, then resolves the admin settings view model from the service locator
 * and makes it the binding context. Page appearance, page disappearance and language picker
 * changes are passed on to that view model.
 */
using FFImageLoading.Svg.Forms;
using System;
using BrameVel.ViewModels;
using CommonServiceLocator;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameVel.Views
{
    /// <summary>
    /// The setup screen: API address, room, default user, language, kiosk mode and smart booking.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        /// <summary>
        /// The admin settings view model.
        /// </summary>
        private AdminSettingsViewModel viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class.
        /// </summary>
        public Settings()
        {
            InitializeComponent();
            // The search rows get their template before the binding context is set, and each row
            // binds to its item's IsSelected, PropertyName and DisplayName.
            lstSearch.ItemTemplate = CreateSearchItemTemplate();
            viewModel = ServiceLocator.Current.GetInstance<AdminSettingsViewModel>();
            BindingContext = viewModel;
        }

        /// <summary>
        /// Stored values are loaded again on every appearance, as OnDisappearing stops the server
        /// check that InitializePage starts.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.OnAppearing();
            viewModel.InitializePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This pairs with OnAppearing: it stops the server check, so InitializePage must run
            // again when the page returns.
            viewModel.OnDisappearing();
        }

        private void Language_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The command runs with no parameter, so the chosen language has to come from the view
            // model's bound state, not from this event's arguments.
            viewModel.LangugeSelectedChangedCommand.Execute(null);
        }

        private static DataTemplate CreateSearchItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // On Android each row has a 5-unit bottom margin to space rows apart; other
                // platforms get no margin.
                var layout = new StackLayout
                {
                    Padding = new Thickness(2),
                    BackgroundColor = Color.Transparent,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = Device.RuntimePlatform == Device.Android ? new Thickness(0, 0, 0, 5) : new Thickness(0)
                };

                // While IsSelected matches the trigger value, the setter turns the row orange.
                // When it stops matching, the background goes back to transparent.
                var selectedTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True"
                };
                selectedTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.FromHex("#f49242")
                });
                layout.Triggers.Add(selectedTrigger);

                var propertyLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    TextColor = Color.White
                };
                propertyLabel.SetBinding(Label.TextProperty, "PropertyName");
                layout.Children.Add(propertyLabel);

                layout.Children.Add(new Label
                {
                    Text = " - ",
                    TextColor = Color.White
                });

                // The property name stays on one line, while a long display name wraps and makes
                // the row taller.
                var displayNameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.White
                };
                displayNameLabel.SetBinding(Label.TextProperty, "DisplayName");
                layout.Children.Add(displayNameLabel);

                // The factory runs for each row it creates, so every row gets its own labels and
                // trigger.
                return new ViewCell { View = layout };
            });
        }
    }
}
