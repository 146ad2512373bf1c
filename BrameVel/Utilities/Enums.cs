namespace BrameVel.Utilities
{
    /// <summary>
    /// The app's enumerations. BookingStatus numbers are the server's meeting states.
    /// </summary>
    public static class Enums
    {
        /// <summary>
        /// BookingItemStatus is the booked, not yet checked in state, the same as Confirmed.
        /// </summary>
        public enum BookingStatus
        {
            FutureBooking = 0,
            Confirmed = 1,
            BookingItemStatus = Confirmed,
            InProgress = 2,
            Finished = 3,
            NoShow = 4,
            Cancelled = 5
        }

        /// <summary>
        /// What the user asked for when a booking is opened.
        /// </summary>
        public enum CallerAction
        {
            None,
            Extend
        }

        /// <summary>
        /// Where the login page goes after a successful sign-in.
        /// </summary>
        public enum PageEnum
        {
            Settings,
            RoomDetail,
            SmartBooking
        }
    }
}
