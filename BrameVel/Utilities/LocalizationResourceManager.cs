using System.ComponentModel;
using System.Globalization;
using BrameVel.ResourceLang;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Gives XAML the Language texts by key in the chosen culture; changing the culture refreshes
    /// every bound text.
    /// </summary>
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        public static LocalizationResourceManager Instance { get; } = new LocalizationResourceManager();

        public string this[string key] => Language.ResourceManager.GetString(key, Language.Culture);

        public void SetCulture(CultureInfo culture)
        {
            Language.Culture = culture;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
