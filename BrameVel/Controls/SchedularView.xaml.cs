/*
 * Draws a booking timeline for a nine-hour UTC window that starts on the whole hour before now. It
 * shows a free background, grey setup/breakdown blocks, busy blocks, hour ticks and hour labels,
 * plus two optional sliders for picking a begin and finish time. A redraw comes either from an
 * "UpdateValues" message, after theme colours are copied from Application properties into
 * resources, or from rootLayout_BindingContextChanged; both rebuild rootLayout from
 * Models.Shared.Instance bookings and resource. Each redraw sets startTime and endTime, which the
 * two coercers use to clamp BeginTime and FinishTime and which the sliders use as their zero
 * point. Moving a slider sets a time property, and a property change moves its thumb back, so the
 * two stay in step.
 */
using System;
using System.Linq;
using BrameVel.Models.Booking;
using BrameVel.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameVel.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchedularView : ContentView
    {
        /// <summary>
        /// Read on every redraw to decide whether the sliders are created and placed; changing it
        /// has no effect of its own until the next redraw.
        /// </summary>
        public bool ShowSlider
        {
            get
            {
                return (bool)this.GetValue(ShowSliderProperty);
            }
            set
            {
                this.SetValue(ShowSliderProperty, value);
            }
        }

        public static readonly BindableProperty ShowSliderProperty = BindableProperty.Create("ShowSlider", typeof(bool), typeof(SchedularView), false, BindingMode.TwoWay);

        /// <summary>
        /// Start of the picked range, on the window's UTC clock; set by the start slider or by a
        /// binding from outside.
        /// </summary>
        public DateTime BeginTime
        {
            get
            {
                return (DateTime)this.GetValue(BeginTimeProperty);
            }
            set
            {
                this.SetValue(BeginTimeProperty, value);
            }
        }

        /// <summary>
        /// The default value is taken once, when the type is initialised, and not per instance.
        /// Values are clamped by CoerceBeginTime into the current window, once a redraw has worked
        /// it out.
        /// </summary>
        public static readonly BindableProperty BeginTimeProperty = BindableProperty.Create("BeginTime", typeof(DateTime), typeof(SchedularView), DateTime.Now.ToUniversalTime(), BindingMode.TwoWay, propertyChanged: OnBeginTimeChanged, coerceValue: CoerceBeginTime);

        /// <summary>
        /// Runs after coercion with the clamped value, and only when that value differs from the
        /// old one; e.g. with a 13:00 window, a BeginTime of 15:45 puts the thumb at 165 minutes.
        /// </summary>
        static void OnBeginTimeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SchedularView schedularView = bindable as SchedularView;
            DateTime beginTime = (DateTime)newValue;

            // This keeps the slider thumb in step with the property: the offset from the window
            // start, in minutes. A change made by the slider sets the same value back, so it does
            // not keep feeding itself. Until a redraw with ShowSlider creates the slider, there is
            // no thumb to move.
            if (schedularView.startTimeSlider != null)
            {
                schedularView.startTimeSlider.Value = beginTime.Subtract(schedularView.startTime).TotalMinutes;
            }
        }

        /// <summary>
        /// Worked example for a 13:00 to 22:00 window: 12:30 becomes 13:00, 23:10 becomes 22:00,
        /// and 15:00 is kept as it is.
        /// </summary>
        static object CoerceBeginTime(BindableObject bindable, object value)
        {
            SchedularView schedularView = bindable as SchedularView;
            DateTime beginTime = (DateTime)value;
            // The value is clamped to [startTime, endTime], the window worked out during the last
            // redraw. Before the first redraw there is no window, and the value is kept as it is.
            if (schedularView.endTime == DateTime.MinValue)
            {
                return beginTime;
            }
            if (beginTime < schedularView.startTime)
            {
                beginTime = schedularView.startTime;
            }
            if (beginTime > schedularView.endTime)
            {
                beginTime = schedularView.endTime;
            }

            return beginTime;
        }

        /// <summary>
        /// End of the picked range, driven by the end slider; it gets the same clamping and thumb
        /// sync as BeginTime, but through endTimeSlider.
        /// </summary>
        public DateTime FinishTime
        {
            get
            {
                return (DateTime)this.GetValue(FinishTimeProperty);
            }
            set
            {
                this.SetValue(FinishTimeProperty, value);
            }
        }


        public static readonly BindableProperty FinishTimeProperty = BindableProperty.Create("FinishTime", typeof(DateTime), typeof(SchedularView), DateTime.Now.ToUniversalTime(), BindingMode.TwoWay, propertyChanged: OnFinishTimeChanged, coerceValue: CoerceFinishTime);

        /// <summary>
        /// Mirrors OnBeginTimeChanged for the end thumb: the thumb value is the minutes between the
        /// finish time and the window start.
        /// </summary>
        static void OnFinishTimeChanged(BindableObject bindable, object oldValue, object newValue)
        {

            SchedularView schedularView = bindable as SchedularView;
            DateTime finishTime = (DateTime)newValue;

            if (schedularView.endTimeSlider != null)
            {
                schedularView.endTimeSlider.Value = finishTime.Subtract(schedularView.startTime).TotalMinutes;
            }
        }

        /// <summary>
        /// Clamps into the window the same way CoerceBeginTime does, and on its own; the coercers
        /// never compare FinishTime with BeginTime.
        /// </summary>
        static object CoerceFinishTime(BindableObject bindable, object value)
        {
            SchedularView schedularView = bindable as SchedularView;
            DateTime finishTime = (DateTime)value;
            if (schedularView.endTime == DateTime.MinValue)
            {
                return finishTime;
            }
            if (finishTime < schedularView.startTime)
            {
                finishTime = schedularView.startTime;
            }
            if (finishTime > schedularView.endTime)
            {
                finishTime = schedularView.endTime;
            }

            return finishTime;
        }

 

        /// <summary>
        /// Window length in hours. It is also the number of columns that each full-width element
        /// spans, and the source of the sliders' maximum of 540 minutes.
        /// </summary>
        private int totalDuration = 9;
        /// <summary>
        /// Used only to turn each hour slot into the text of its label.
        /// </summary>
        private DeviceTimeConverter localTimeConverter;
        /// <summary>
        /// Resource opening hours, closing hours and extended hours as fractional hours (08:30
        /// becomes 8.5), refreshed on every redraw and used only to colour the labels.
        /// </summary>
        private double totalStartTime = 0;
        private double totalEndTime = 0;
        private double totalExtendedHrs = 0;
        /// <summary>
        /// Pixel width of one hour column, rootLayout.Width / totalDuration; e.g. 900 / 9 = 100.
        /// Booking blocks use it to turn fractions of an hour into margins.
        /// </summary>
        private double widthPerColumn;
        private Color busyColor = (Color)(Application.Current.Resources["BusyBackgroundColor"]);
        /// <summary>
        /// Window bounds in UTC, set on every redraw. endTime keeps DateTime.MinValue until the
        /// first redraw, and the coercers read that value as "no window yet".
        /// </summary>
        private DateTime startTime;
        private DateTime endTime;
        /// <summary>
        /// Created on the first redraw with ShowSlider set and reused after that, so each
        /// ValueChanged handler is attached only once.
        /// </summary>
        private CustomRenderers.ExtendedSlider startTimeSlider;
        private CustomRenderers.ExtendedSlider endTimeSlider;

        /// <summary>
        /// InitializeComponent has to run first so that rootLayout and the view's own resources
        /// exist before any redraw reads them.
        /// </summary>
        public SchedularView()
        {
            this.InitializeComponent();
            localTimeConverter = new DeviceTimeConverter();


            // The view is the subscriber, so the message centre holds it weakly and its
            // subscription goes when the discarded view does.
            Xamarin.Forms.MessagingCenter.Subscribe<string, string>(this, "UpdateValues", (sender, args) =>
            {
                if (!string.IsNullOrWhiteSpace(Models.Shared.Instance.WebAppVersion))
                {
                    Version webAppVersion = new Version(Models.Shared.Instance.WebAppVersion);
                    Version supportedMinimumBuild = new Version("8.3.0.0");
                    if (webAppVersion >= supportedMinimumBuild)
                    {
                        // Resource writes and changes to the child views must happen on the main
                        // thread, and the message can be sent from another thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Each of the eight colours is copied only when its key exists and its
                            // stored text is not empty, parsed with Color.FromHex. They are
                            // written before the redraw below, so the free background and busy
                            // blocks pick up the new values.
                            if (Application.Current.Properties.ContainsKey("PanelAvailableColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelAvailableColour"].ToString()))
                            {
                                Application.Current.Resources["FreeBackgroundColor"] = Color.FromHex(Application.Current.Properties["PanelAvailableColour"].ToString());
                            }
                            if (Application.Current.Properties.ContainsKey("PanelOccupiedColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelOccupiedColour"].ToString()))
                            {
                                Application.Current.Resources["BusyBackgroundColor"] = Color.FromHex(Application.Current.Properties["PanelOccupiedColour"].ToString());
                            }
                            if (Application.Current.Properties.ContainsKey("PanelBackground1Colour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelBackground1Colour"].ToString()))
                            {
                                Application.Current.Resources["BackgroundColor"] = Color.FromHex(Application.Current.Properties["PanelBackground1Colour"].ToString());
                            }
                            if (Application.Current.Properties.ContainsKey("PanelBackground2Colour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelBackground2Colour"].ToString()))
                            {
                                Application.Current.Resources["BackgroundColor2"] = Color.FromHex(Application.Current.Properties["PanelBackground2Colour"].ToString());
                            }
                            if (Application.Current.Properties.ContainsKey("PanelButtonColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelButtonColour"].ToString()))
                            {
                                Application.Current.Resources["ButtonColor"] = Color.FromHex(Application.Current.Properties["PanelButtonColour"].ToString());
                            }
                            if (Application.Current.Properties.ContainsKey("PanelButtonTextColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelButtonTextColour"].ToString()))
                            {
                                Application.Current.Resources["ButtonTextColor"] = Color.FromHex(Application.Current.Properties["PanelButtonTextColour"].ToString());
                            }
                            if (Application.Current.Properties.ContainsKey("PanelMainbodyTextColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelMainbodyTextColour"].ToString()))
                            {
                                Application.Current.Resources["MainBodyTextColor"] = Color.FromHex(Application.Current.Properties["PanelMainbodyTextColour"].ToString());
                            }
                            if (Application.Current.Properties.ContainsKey("PanelTopPanelTextColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelTopPanelTextColour"].ToString()))
                            {
                                Application.Current.Resources["TopPanelTextColor"] = Color.FromHex(Application.Current.Properties["PanelTopPanelTextColour"].ToString());
                            }
                            // The string argument only triggers the redraw: any non-empty value
                            // does it, and its content is never read.
                            if (!string.IsNullOrEmpty(args))
                            {
                                var bookings = Models.Shared.Instance.Bookings;
                                // A redraw needs a laid-out grid (Width is not positive before the
                                // first layout pass), a resource and a booking list; otherwise the
                                // current children stay on screen.
                                if (rootLayout.Width > 0 && Models.Shared.Instance.Resource != null && bookings != null)
                                {

                                    if (ShowSlider)
                                    {
                                        if (startTimeSlider == null)
                                        {
                                            // Thumb range is 0 to totalDuration*60 minutes from
                                            // the window start; the negative side margins stretch
                                            // the track 10 units past each edge so the thumb can
                                            // reach the column borders.
                                            startTimeSlider = new CustomRenderers.ExtendedSlider
                                            {
                                                Minimum = 0,
                                                Value = 0,
                                                Maximum = totalDuration * 60,
                                                VerticalOptions = LayoutOptions.Start,
                                                Margin = new Thickness(-10, -5, -10, 0)
                                            };
                                            startTimeSlider.ValueChanged += StartTimeSlider_ValueChanged;
                                        }
                                        if (endTimeSlider == null)
                                        {
                                            endTimeSlider = new CustomRenderers.ExtendedSlider
                                            {
                                                Minimum = 0,
                                                Value = 0,
                                                Maximum = totalDuration * 60,
                                                VerticalOptions = LayoutOptions.End,
                                                Margin = new Thickness(-10, 0, -10, -5)
                                            };
                                            endTimeSlider.ValueChanged += EndTimeSlider_ValueChanged;
                                        }
                                    }


                                    // Clearing also removes the sliders. They are added back last,
                                    // after the blocks and labels, so they sit on top of them in
                                    // row 0.
                                    this.rootLayout.Children.Clear();
                                    this.totalStartTime = Models.Shared.Instance.Resource.StartTime.TotalHours;
                                    this.totalEndTime = Models.Shared.Instance.Resource.EndTime.TotalHours;
                                    this.totalExtendedHrs = Models.Shared.Instance.Resource.ExtendedHrs;


                                    // Full-width free-colour background in row 0, added first so
                                    // that the booking blocks are drawn over it.
                                    var slotsGridBG = new StackLayout { BackgroundColor = (Color)Application.Current.Resources["FreeBackgroundColor"] };

                                    Grid.SetColumn(slotsGridBG, 0);
                                    Grid.SetColumnSpan(slotsGridBG, this.totalDuration);
                                    Grid.SetRow(slotsGridBG, 0);


                                    this.rootLayout.Children.Add(slotsGridBG);

                                    // Strip behind the hour labels in row 1, coloured from this
                                    // view's own bgColor resource rather than the application's.
                                    var timeBar = new StackLayout { BackgroundColor = (Color)Resources["bgColor"] };


                                    Grid.SetColumn(timeBar, 0);
                                    Grid.SetColumnSpan(timeBar, this.totalDuration);
                                    Grid.SetRow(timeBar, 1);


                                    this.rootLayout.Children.Add(timeBar);

                                    this.widthPerColumn = this.rootLayout.Width / this.totalDuration;

                                    var currentUTCDateTime = DateTime.Now.ToUniversalTime();
                                    var dateFromUTCTime = currentUTCDateTime.AddHours(-1).Date;

                                    // The window starts on the whole hour one hour before now
                                    // (UTC) and covers totalDuration hours. For example, at 14:20
                                    // UTC the window is 13:00 to 22:00, with one grid column per
                                    // hour; at 00:20 UTC it starts at 23:00 the day before.
                                    var baseTime = currentUTCDateTime.AddHours(-1).Hour;

                                    var startTimeOfDay = new TimeSpan(baseTime, 0, 0);

                                    // Setting the window changes how later sets of BeginTime and
                                    // FinishTime are clamped; values already held are not clamped
                                    // again by these assignments.
                                    this.startTime = dateFromUTCTime.Add(startTimeOfDay);
                                    this.endTime = dateFromUTCTime.Add(startTimeOfDay).AddHours(this.totalDuration);


                                    // Keeps bookings that overlap the window, so one that ends
                                    // exactly at startTime or starts exactly at endTime is left
                                    // out. Sorting by start adds later bookings later, so they are
                                    // drawn over earlier ones where they overlap.
                                    var bookingFull = bookings.Where(b => b.EndTime > this.startTime && b.StartTime < this.endTime).OrderBy(b => b.StartTime);

                                    foreach (var booking in bookingFull)
                                    {

                                        // CreateBookingSlot reads startTime and totalDuration, so
                                        // it can only run after the window has been set above.
                                        this.CreateBookingSlot(booking, this.widthPerColumn);
                                    }


                                    // One tick and one label per hour, i from 1 to totalDuration;
                                    // column i-1 holds the hour startTime plus i-1.
                                    for (int i = 1; i <= this.totalDuration; i++)
                                    {
                                        // Sits on the left edge of each column, and its negative
                                        // top margin pulls it 8 units up out of row 1 toward the
                                        // booking row.
                                        var blackBar = new BoxView { Color = Color.Black, WidthRequest = 2, HeightRequest = 8, Margin = new Thickness(0, -8, 0, 0.0), HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start };

                                        this.rootLayout.Children.Add(blackBar, i - 1, 1);

                                        DateTime timeSlot = this.startTime.AddHours(i - 1);

                                        Label dayLabel = new Label
                                        {
                                            Margin = new Thickness(0, 1, 0, 0),
                                            Text = this.localTimeConverter.Convert(timeSlot, null, "UTC", null).ToString(),
                                            TextColor = (Color)Application.Current.Resources["MainBodyTextColor"],
                                            VerticalTextAlignment = TextAlignment.End,
                                            HorizontalTextAlignment = TextAlignment.Start,
                                            VerticalOptions = LayoutOptions.End,
                                            HorizontalOptions = LayoutOptions.Start,
                                            LineBreakMode = LineBreakMode.WordWrap,
                                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                                        };

                                        // With RestrictBookingInOfficeHrs set, hours outside
                                        // opening time plus extended hours turn gray and hours in
                                        // the extended band turn NavajoWhite. E.g. start 8, end
                                        // 17, extended 2: hours 7 and 20 are gray, 18 and 19
                                        // NavajoWhite, 8 to 17 keep MainBodyTextColor. The slot's
                                        // UTC hour is the one compared.
                                        if (Models.Shared.Instance.Resource.RestrictBookingInOfficeHrs && (timeSlot.Hour < totalStartTime || timeSlot.Hour > (totalEndTime + totalExtendedHrs)))
                                        {
                                            dayLabel.TextColor = Color.Gray;
                                        }
                                        else if (Models.Shared.Instance.Resource.RestrictBookingInOfficeHrs && (timeSlot.Hour > totalEndTime && timeSlot.Hour <= (totalEndTime + totalExtendedHrs)))
                                        {
                                            dayLabel.TextColor = Color.NavajoWhite;
                                        }

                                        Grid.SetRow(dayLabel, 1);
                                        Grid.SetColumn(dayLabel, i - 1);

                                        this.rootLayout.Children.Add(dayLabel);
                                    }

                                    // Both sliders span every column of row 0, one anchored at the
                                    // top and one at the bottom, so their thumbs do not overlap.
                                    if (ShowSlider)
                                    {
                                        Grid.SetRow(startTimeSlider, 0);
                                        Grid.SetColumn(startTimeSlider, 0);
                                        Grid.SetColumnSpan(startTimeSlider, totalDuration);
                                        // Both thumbs go to now, in minutes from the window start.
                                        // That is always between 60 and 120, because the window
                                        // starts on the hour one hour back; e.g. 14:20 gives 80.
                                        // When the value changes, the handlers set BeginTime and
                                        // FinishTime to about now.
                                        startTimeSlider.Value = currentUTCDateTime.Subtract(startTime).TotalMinutes;

                                        rootLayout.Children.Add(startTimeSlider);

                                        Grid.SetRow(endTimeSlider, 0);
                                        Grid.SetColumn(endTimeSlider, 0);
                                        endTimeSlider.Value = currentUTCDateTime.Subtract(startTime).TotalMinutes;
                                        Grid.SetColumnSpan(endTimeSlider, totalDuration);
                                        rootLayout.Children.Add(endTimeSlider);
                                    }

                                }
                            }
                        });
                    }
                }
            });
        }
        /// <summary>
        /// Calls the base OnBindingContextChanged, which raises this view's BindingContextChanged;
        /// it does not call rootLayout_BindingContextChanged itself.
        /// </summary>
        public void Refresh()
        {
            OnBindingContextChanged();
        }
        /// <summary>
        /// Does the same rebuild as the message handler, but without the version check, without
        /// copying colours and without going to the main thread, so it runs on whichever thread
        /// raises the event.
        /// </summary>
        void rootLayout_BindingContextChanged(object sender, EventArgs e)
        {
            var bookings = Models.Shared.Instance.Bookings;
            if (rootLayout.Width > 0 && Models.Shared.Instance.Resource != null && bookings != null)
            {
                if (ShowSlider)
                {
                    if (startTimeSlider == null)
                    {
                        startTimeSlider = new CustomRenderers.ExtendedSlider
                        {
                            Minimum = 0,
                            Value = 0,
                            Maximum = totalDuration * 60,
                            VerticalOptions = LayoutOptions.Start,
                            Margin = new Thickness(-10, -5, -10, 0)
                        };
                        startTimeSlider.ValueChanged += StartTimeSlider_ValueChanged;
                    }
                    if (endTimeSlider == null)
                    {
                        endTimeSlider = new CustomRenderers.ExtendedSlider
                        {
                            Minimum = 0,
                            Value = 0,
                            Maximum = totalDuration * 60,
                            VerticalOptions = LayoutOptions.End,
                            Margin = new Thickness(-10, 0, -10, -5)
                        };
                        endTimeSlider.ValueChanged += EndTimeSlider_ValueChanged;
                    }
                }


                // As in the message path, this drops every child, sliders included, before the
                // rebuild adds them back in drawing order.
                this.rootLayout.Children.Clear();
                this.totalStartTime = Models.Shared.Instance.Resource.StartTime.TotalHours;
                this.totalEndTime = Models.Shared.Instance.Resource.EndTime.TotalHours;
                this.totalExtendedHrs = Models.Shared.Instance.Resource.ExtendedHrs;


                var slotsGridBG = new StackLayout { BackgroundColor = (Color)Application.Current.Resources["FreeBackgroundColor"] };

                Grid.SetColumn(slotsGridBG, 0);
                Grid.SetColumnSpan(slotsGridBG, this.totalDuration);
                Grid.SetRow(slotsGridBG, 0);


                this.rootLayout.Children.Add(slotsGridBG);

                var timeBar = new StackLayout { BackgroundColor = (Color)Resources["bgColor"] };


                Grid.SetColumn(timeBar, 0);
                Grid.SetColumnSpan(timeBar, this.totalDuration);
                Grid.SetRow(timeBar, 1);


                this.rootLayout.Children.Add(timeBar);

                this.widthPerColumn = this.rootLayout.Width / this.totalDuration;

                var currentUTCDateTime = DateTime.Now.ToUniversalTime();
                var dateFromUTCTime = currentUTCDateTime.AddHours(-1).Date;

                var baseTime = currentUTCDateTime.AddHours(-1).Hour;

                var startTimeOfDay = new TimeSpan(baseTime, 0, 0);

                this.startTime = dateFromUTCTime.Add(startTimeOfDay);
                this.endTime = dateFromUTCTime.Add(startTimeOfDay).AddHours(this.totalDuration);


                // Same overlap filter and start-time order as the message path, so both redraws
                // lay out the same blocks for the same data.
                var bookingFull = bookings.Where(b => b.EndTime > this.startTime && b.StartTime < this.endTime).OrderBy(b => b.StartTime);

                foreach (var booking in bookingFull)
                {

                    this.CreateBookingSlot(booking, this.widthPerColumn);
                }


                for (int i = 1; i <= this.totalDuration; i++)
                {
                    var blackBar = new BoxView { Color = Color.Black, WidthRequest = 2, HeightRequest = 8, Margin = new Thickness(0, -8, 0, 0.0), HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start };

                    this.rootLayout.Children.Add(blackBar, i - 1, 1);

                    DateTime timeSlot = this.startTime.AddHours(i - 1);

                    Label dayLabel = new Label
                    {
                        Margin = new Thickness(0, 1, 0, 0),
                        Text = this.localTimeConverter.Convert(timeSlot, null, "UTC", null).ToString(),
                        TextColor = (Color)Application.Current.Resources["MainBodyTextColor"],
                        VerticalTextAlignment = TextAlignment.End,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalOptions = LayoutOptions.End,
                        HorizontalOptions = LayoutOptions.Start,
                        LineBreakMode = LineBreakMode.WordWrap,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                    };

                    if (Models.Shared.Instance.Resource.RestrictBookingInOfficeHrs && (timeSlot.Hour < totalStartTime || timeSlot.Hour > (totalEndTime + totalExtendedHrs)))
                    {
                        dayLabel.TextColor = Color.Gray;
                    }
                    else if (Models.Shared.Instance.Resource.RestrictBookingInOfficeHrs && (timeSlot.Hour > totalEndTime && timeSlot.Hour <= (totalEndTime + totalExtendedHrs)))
                    {
                        dayLabel.TextColor = Color.NavajoWhite;
                    }

                    Grid.SetRow(dayLabel, 1);
                    Grid.SetColumn(dayLabel, i - 1);

                    this.rootLayout.Children.Add(dayLabel);
                }

                if (ShowSlider)
                {
                    Grid.SetRow(startTimeSlider, 0);
                    Grid.SetColumn(startTimeSlider, 0);
                    Grid.SetColumnSpan(startTimeSlider, totalDuration);
                    // Setting the thumbs here raises ValueChanged when the value moves, which
                    // resets BeginTime and FinishTime to about now on every redraw.
                    startTimeSlider.Value = currentUTCDateTime.Subtract(startTime).TotalMinutes;

                    rootLayout.Children.Add(startTimeSlider);

                    Grid.SetRow(endTimeSlider, 0);
                    Grid.SetColumn(endTimeSlider, 0);
                    endTimeSlider.Value = currentUTCDateTime.Subtract(startTime).TotalMinutes;
                    Grid.SetColumnSpan(endTimeSlider, totalDuration);
                    rootLayout.Children.Add(endTimeSlider);
                }

            }
        }

        /// <summary>
        /// Turns end-thumb minutes into an absolute time: 150 on a 13:00 window gives 15:30.
        /// FinishTime's coercion clamps it, and its change callback sets the thumb to the same
        /// value.
        /// </summary>
        private void EndTimeSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            FinishTime = startTime.AddMinutes(e.NewValue);
        }

        /// <summary>
        /// Turns start-thumb minutes into BeginTime in the same way; e.g. 90 on a 13:00 window
        /// gives 14:30.
        /// </summary>
        private void StartTimeSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            BeginTime = startTime.AddMinutes(e.NewValue);
        }

        /// <summary>
        /// Adds up to two blocks to row 0. When the setup or breakdown time differs from the
        /// booking's own times, a gray block spans setup start to breakdown end; then the
        /// busy-coloured block for the booking itself goes on top of it.
        /// </summary>
        private void CreateBookingSlot(Booking booking, double widthperColum)
        {

            if (booking.StartTime != booking.StartWithSetUpTime || booking.FinishWithBreakDownTime != booking.EndTime)
            {
                StackLayout lightlyShadeSlot = new StackLayout
                {
                    BackgroundColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Spacing = 0,
                    Padding = 0,
                    Margin = 0
                };

                // Hours from the window start, clamped to the range 0 to totalDuration so a block
                // that spills past the window is cut off at its edges.
                double diffBooking_To_LightlyShadeFromStart = booking.StartWithSetUpTime.Subtract(this.startTime).TotalHours;
                diffBooking_To_LightlyShadeFromStart = Math.Max(0, diffBooking_To_LightlyShadeFromStart);

                double diffBooking_To_LightlyShadeFromEnd = booking.FinishWithBreakDownTime.Subtract(this.startTime).TotalHours;
                diffBooking_To_LightlyShadeFromEnd = Math.Min(diffBooking_To_LightlyShadeFromEnd, totalDuration);

                // Same column maths as the busy block below, applied to the setup start and
                // breakdown end instead of the booking's own times.
                var shadeStartColumnFrac = diffBooking_To_LightlyShadeFromStart % 1;
                var shadeEndColumnFrac = 1 - diffBooking_To_LightlyShadeFromEnd % 1;
                // An end that falls exactly on an hour gives 1 - 0 = 1, which would cut off a
                // whole column, so it becomes 0 instead.
                var shadeRightMargin = shadeEndColumnFrac == 1 ? 0 : shadeEndColumnFrac;

                int shadeColumnSpan = (int)(Math.Ceiling(diffBooking_To_LightlyShadeFromEnd) - Math.Floor(diffBooking_To_LightlyShadeFromStart));
                // A span of 0, which happens when both offsets are the same whole hour, is raised
                // to 1 so the grid always gets a valid span.
                shadeColumnSpan = Math.Max(1, shadeColumnSpan);

                lightlyShadeSlot.Margin = new Thickness(shadeStartColumnFrac * widthperColum, 0, shadeRightMargin * widthperColum, 0);
                Grid.SetRow(lightlyShadeSlot, 0);
                // The start is already at least 0, so the cast truncates to the same floor used in
                // the span.
                Grid.SetColumn(lightlyShadeSlot, (int)diffBooking_To_LightlyShadeFromStart);
                Grid.SetColumnSpan(lightlyShadeSlot, shadeColumnSpan);


                this.rootLayout.Children.Add(lightlyShadeSlot);
            }

           
            
            StackLayout actualBookingSlot = new StackLayout
            {
                BackgroundColor = (Color)Application.Current.Resources["BusyBackgroundColor"],
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 0,
                Padding = 0,
                Margin = 0
            };

            // Hours from the window start to the booking start, raised to 0 for a booking that
            // began before the window.
            double diffBooking_To_StartTime = booking.StartTime.Subtract(this.startTime).TotalHours;
            diffBooking_To_StartTime = Math.Max(0, diffBooking_To_StartTime);

            double diffBooking_To_EndTime = booking.EndTime.Subtract(this.startTime).TotalHours;
            diffBooking_To_EndTime = Math.Min(diffBooking_To_EndTime, totalDuration);

            // Worked example on a 13:00 window for a 14:15 to 16:30 booking: start 1.25, end 3.5,
            // so column 1 and span ceil(3.5) - floor(1.25) = 3. The left margin is 0.25 of a
            // column and the right margin 0.5, so the block covers exactly 14:15 to 16:30.
            var startColumnFrac = diffBooking_To_StartTime % 1;
            var endColumnFrac = 1 - diffBooking_To_EndTime % 1;
            var rightMargin = endColumnFrac == 1 ? 0 : endColumnFrac;

            // Ceiling minus floor is already a whole number, so the conversion only changes the
            // type.
            int columnSpan = Convert.ToInt32(Math.Ceiling(diffBooking_To_EndTime) - Math.Floor(diffBooking_To_StartTime));
            columnSpan = Math.Max(1, columnSpan);

            actualBookingSlot.Margin = new Thickness(startColumnFrac * widthperColum, 0, rightMargin * widthperColum, 0);
            Grid.SetRow(actualBookingSlot, 0);
            // As with the gray block, truncating the clamped start gives the column where the
            // block begins.
            Grid.SetColumn(actualBookingSlot, (int)diffBooking_To_StartTime);
            Grid.SetColumnSpan(actualBookingSlot, columnSpan);

            this.rootLayout.Children.Add(actualBookingSlot);
        }
    }
}
