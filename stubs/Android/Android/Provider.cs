// Stands in for Android's system settings (Android.Provider); the device's values come from its profile.
using Android.Content;
using StandIn;

namespace Android.Provider
{
    public class Settings : Java.Lang.Object
    {
        public class Secure : Java.Lang.Object
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name)
            {
                return name == AndroidId ? DeviceProfile.Current.AndroidId : null;
            }
        }
    }
}

namespace Android.Telecom
{
    /// <summary>
    /// The system's telephony manager (its namespace is imported, nothing in it is called).
    /// </summary>
    public class TelecomManager : Java.Lang.Object
    {
    }
}
