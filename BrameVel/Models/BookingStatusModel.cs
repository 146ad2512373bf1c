using System;

namespace BrameVel.Models
{
    /// <summary>
    /// Booking status as delivered by the server, plus local fields filled on the device.
    /// </summary>
    public class BookingStatusModel
    {
        public string BookingItemStatusId { get; set; }
        public bool IsActive { get; set; }
        public string DisplayName { get; set; }
        public string StatusName { get; set; }
        public bool AffectsAvailability { get; set; }
        public string DisplayColour { get; set; }
        public string TextColour { get; set; }
        public int Sequence { get; set; }
        public int GuaranteeStatus { get; set; }
        public DateTime ModifiedOn { get; set; }

        #region Local properties
        /// <summary>
        /// Fields from here down are local only and are set on the device, not read from the
        /// server.
        /// </summary>
        public string DisplayColorName { get; set; }
        public string LocalDisplayName { get; set; }
        public string LocalStatusName { get; set; }

        /// <summary>
        /// true if NOT affects availability 
        /// note UI - affects availability does not mean no space on room,      
        /// active waitlist on room will not affect availability as like on UI.
        /// </summary>
        public bool IsWaitlist { get; set; }
        #endregion //Local properties
    }
}
