/*
 * Reads localized strings from the BrameVel.ResourceLang.Language resources in this assembly,
 * using the PreferedLanguage preference as culture and en-GB when it is missing or empty.
 */
using System.Globalization;
using System.Resources;
using Xamarin.Essentials;

namespace BrameVel.Utilities
{
    public class ResourceHelper
    {        
        public const string ResourceId = "BrameVel.ResourceLang.Language";

        private readonly ResourceManager rm;      

        public ResourceHelper()
        {
            rm = new ResourceManager(ResourceId, typeof(ResourceHelper).Assembly);          
        }

        public string GetResourceString(string key)
        {

            CultureInfo preferedCultureInfo;

            // A stored empty string falls to en-GB; an invalid culture name makes the CultureInfo
            // constructor throw.
            if (Preferences.ContainsKey("PreferedLanguage") && Preferences.Get("PreferedLanguage", "default_value") != null && Preferences.Get("PreferedLanguage", "default_value") != string.Empty)
            {
                preferedCultureInfo = new CultureInfo(Preferences.Get("PreferedLanguage", "default_value"));
            }
            else
            {
                preferedCultureInfo = new CultureInfo("en-GB");
            }
            
            var value = rm.GetString(key, preferedCultureInfo);

            // Missing keys and empty values both come back as string.Empty, never null.
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            return value;
        }

        public void ReloadResources()
        {
            rm.ReleaseAllResources();
        }
    }
}
