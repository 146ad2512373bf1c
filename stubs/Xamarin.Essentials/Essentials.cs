// Stands in for Xamarin.Essentials: reads the stand-in Android device and keeps preferences in its data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using StandIn;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Model => DeviceProfile.Current.Model;

        public static string Manufacturer => DeviceProfile.Current.Manufacturer;
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo =>
            new DisplayInfo(DeviceProfile.Current.DisplayWidth, DeviceProfile.Current.DisplayHeight, DeviceProfile.Current.Density);
    }

    /// <summary>
    /// Shared preferences of the app, one JSON file in the device's data folder.
    /// </summary>
    public static class Preferences
    {
        private static readonly object gate = new object();

        private static string FilePath => Path.Combine(DeviceProfile.Current.DataFolder, "preferences.json");

        public static bool ContainsKey(string key) => Read().ContainsKey(key);

        public static string Get(string key, string defaultValue) => Read().TryGetValue(key, out string value) ? value : defaultValue;

        /// <summary>
        /// Setting a null value stores a null entry in this stub, so ContainsKey then returns true
        /// and Get returns null instead of the default, whereas Xamarin.Essentials removes the key
        /// when the value is null.
        /// </summary>
        public static void Set(string key, string value) => Change(values => values[key] = value);

        public static void Remove(string key) => Change(values => values.Remove(key));

        private static Dictionary<string, string> Read()
        {
            lock (gate)
            {
                return File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
            }
        }

        private static void Change(System.Action<Dictionary<string, string>> change)
        {
            lock (gate)
            {
                var values = Read();
                change(values);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }
    }
}
