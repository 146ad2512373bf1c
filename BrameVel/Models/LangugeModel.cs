namespace BrameVel.Models
{
    /// <summary>
    /// A language option shown for selection.
    /// </summary>
    public class LangugeModel
    {
        public string CountryId { get; set; }

        /// <summary>
        /// Country name and CultureInfo.NativeName
        /// 
        /// NativeName: https://docs.microsoft.com/en-us/dotnet/api/system.globalization.cultureinfo.nativename
        /// </summary>
        public string DisplayName { get; set; }
    }
}
