// Stands in for Android's input filters and date format settings (Android.Text, Android.Text.Format).
using Android.Content;
using StandIn;

namespace Android.Text
{
    public interface IInputFilter : Runtime.IJavaObject
    {
    }

    /// <summary>
    /// Keeps a text view's text to at most Max characters.
    /// </summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; }
    }
}

namespace Android.Text.Format
{
    public class DateFormat : Java.Lang.Object
    {
        /// <summary>
        /// The user's 12/24-hour clock setting.
        /// </summary>
        public static bool Is24HourFormat(Context context)
        {
            return DeviceProfile.Current.Is24Hour;
        }
    }
}
