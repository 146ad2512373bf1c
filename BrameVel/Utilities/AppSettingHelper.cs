using System.Linq;
using BrameVel.Models;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Reads the last loaded mobile settings; a key not among them gives null.
    /// </summary>
    public static class AppSettingHelper
    {
        public static string GetGlobalSettingValueByKey(string key)
        {
            return Shared.Instance.AppSettingsList.FirstOrDefault(s => s.ControlId == key)?.Value;
        }
    }
}
