// Stands in for the Android device: its profile comes from device.json, its storage from the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace StandIn
{
    /// <summary>
    /// The device this stand-in pretends to be. BRAMEVEL_DEVICE names another profile file and
    /// BRAMEVEL_DATA another data folder (the app's storage, kept between runs).
    /// </summary>
    public class DeviceProfile
    {
        public static DeviceProfile Current { get; } = Load();

        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string AndroidId { get; set; }
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public int SdkLevel { get; set; }
        public bool Is24Hour { get; set; }
        public int Rotation { get; set; }
        public double DisplayWidth { get; set; }
        public double DisplayHeight { get; set; }
        public double Density { get; set; }
        public Dictionary<string, string> NetworkInterfaces { get; set; }
        public bool Connected { get; set; }

        [JsonIgnore]
        public string DataFolder { get; private set; }

        private static DeviceProfile Load()
        {
            string file = Environment.GetEnvironmentVariable("BRAMEVEL_DEVICE");
            if (string.IsNullOrEmpty(file))
            {
                file = Path.Combine(AppContext.BaseDirectory, "device.json");
            }
            var profile = JsonConvert.DeserializeObject<DeviceProfile>(File.ReadAllText(file));
            string data = Environment.GetEnvironmentVariable("BRAMEVEL_DATA");
            profile.DataFolder = string.IsNullOrEmpty(data) ? Path.Combine(AppContext.BaseDirectory, "device-data") : data;
            Directory.CreateDirectory(profile.DataFolder);
            return profile;
        }
    }
}
