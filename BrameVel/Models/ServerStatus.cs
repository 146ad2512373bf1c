namespace BrameVel.Models
{
    /// <summary>
    /// Server build and connection state.
    /// </summary>
    public class ServerStatus
    {
        public string BuildDate { get; set; }

        /// <summary>
        /// Return True if Unity's Service Locator Container is Not null.
        /// Return False if Unity's Service Locator Container is null.
        /// </summary>
        public bool IsConnect { get; set; }

        public string WebAppBuildDate { get; set; }
    }
}
