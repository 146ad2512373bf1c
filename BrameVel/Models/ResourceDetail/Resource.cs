using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BrameVel.Models.ResourceDetail
{
    /// <summary>
    /// A bookable room as the server describes it. The same class is a booking's item, with the
    /// item's times and status. StartTime, EndTime, ExtendedHrs and RestrictBookingInOfficeHrs are
    /// the office hours, filled in on the panel; IsSelected marks the search result picked in the
    /// settings.
    /// </summary>
    public class Resource : INotifyPropertyChanged
    {
        private bool _isSelected;

        public string ResourceId { get; set; }

        public string DisplayName { get; set; }

        public string PropertyId { get; set; }

        public string PropertyName { get; set; }

        public string ResourceAddress { get; set; }

        public string Notes { get; set; }

        public int Capacity { get; set; }

        public bool IsActive { get; set; }

        public bool IsRequireAuth { get; set; }

        public string ScanCode { get; set; }

        public string ImageFileUrl { get; set; }

        public List<FeatureIcon> FeatureIcons { get; set; }

        public bool RestrictBookingInOfficeHrs { get; set; }

        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }

        public int ExtendedHrs { get; set; }

        public string BookingItemId { get; set; }

        public DateTime StartWithSetUpTime { get; set; }

        public DateTime FinishWithBreakDownTime { get; set; }

        public int SetupTime { get; set; }

        public int BreakdownTime { get; set; }

        public int MeetingStatus { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
