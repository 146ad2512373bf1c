/*
 * Holds a web app version string and a version string.
 */
namespace BrameVel.Models
{
    public class VersionInfo
    {
        public string WebAppVersion { get; set; }

        public string Version { get; set; }
    }
}
