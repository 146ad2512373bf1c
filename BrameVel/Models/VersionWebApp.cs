namespace BrameVel.Models
{
    /// <summary>
    /// Server version and diagnostics reply.
    /// </summary>
    public class VersionWebApp
    {
        public string Version { get; set; }

        public string BuildDate { get; set; }

        /// <summary>
        /// Return True if Unity's Service Locator Container is Not null.
        /// Return False if Unity's Service Locator Container is null.
        /// </summary>
        public bool IsConnect { get; set; }

        public string ConnectionString { get; set; }

        public string LogFilePath { get; set; }

        /// <summary>
        /// Typed as object, so its shape depends on the server.
        /// </summary>
        public object CheckDataBaseConnectivity { get; set; }

        public string LogText { get; set; }

        public string WebAppVersion { get; set; }

        public string WebAppBuildDate { get; set; }

    }
}
