/*
 * Keeps a bindable clock: the constructor starts a one-second timer that sets DateTime to the
 * current time, and each set raises change notices for both the raw value and its formatted text.
 */
namespace BrameVel.ViewModels
{
    using BrameVel.Models;
    using System;
    using Xamarin.Forms;

    /// <summary>
    /// The header's clock: the local time, and today's date in the panel's date format, updated
    /// every second.
    /// </summary>
    public class TimerViewModel : BaseViewModel
    {
        private DateTime _dateTime = DateTime.Now;

        public DateTime DateTime
        {
            get
            {
                return _dateTime;
            }
            set
            {
                _dateTime = value;
                OnPropertyChanged(nameof(DateTime));
                // FormatedDateTime has no field of its own, so it must be announced here or bound
                // date text stays stale.
                OnPropertyChanged(nameof(FormatedDateTime));
            }
        }

        public string FormatedDateTime
        {
            get
            {
                return _dateTime.ToString(Shared.Instance.PanelDateFormat);
            }
        }

        public TimerViewModel()
        {
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                DateTime = DateTime.Now;
                // Returning true keeps the timer repeating for the view model's whole life.
                return true;
            });
        }
    }
}
