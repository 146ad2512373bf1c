/*
 * Holds each user-facing alert heading, button caption, booking, admin and panel message as a
 * public static string read from the matching Language resource property, so views and view models
 * take their text from one place. The values are snapshots: each field is filled once during type
 * initialization and again only when Refresh runs. After the app changes language, Refresh has to
 * be called before the fields are read, or they keep the earlier language's text. Some labels are
 * kept twice, once as read and once upper-cased with the current culture.
 */
using BrameVel.ResourceLang;

namespace BrameVel.Utilities
{
    /// <summary>
    /// The class isn't static, but all its state is static and shared app-wide, so a Refresh from
    /// any page changes the text every later reader sees.
    /// </summary>
    public class MessageConstants
    {
        /// <summary>
        /// Initialized first, ahead of the strings, because static field initializers run in
        /// textual order; its constructor builds a ResourceManager over the
        /// BrameVel.ResourceLang.Language resource set in this assembly.
        /// </summary>
        private static ResourceHelper _resourceHelper = new ResourceHelper();
        /// <summary>
        /// Runs no later than the first access to a static member of this class, so the heading
        /// holds whatever Language returned at that moment, not at the time the alert is shown.
        /// </summary>
        public static string Alert_Heading = Language.Msg_Alert;
        public static string Conflict_Alert_Heading = Language.Msg_Conflict;
        public static string Error_Heading = Language.Msg_Error;
        public static string Info_Heading = Language.Msg_Info;
        /// <summary>
        /// Only the OK caption is upper-cased; Cancel, Yes and No keep the resource's casing.
        /// ToUpper follows the current culture, so the result can differ by locale, for example
        /// with the Turkish dotted i. A null resource value would throw here inside the type
        /// initializer, and every later access to the class would then fail with a
        /// TypeInitializationException.
        /// </summary>
        public static string Alert_OK = Language.Alert_OK.ToUpper();
        public static string Alert_Cancel = Language.Alert_Cancel;
        public static string Alert_Yes = Language.Alert_Yes;
        public static string Alert_No = Language.Alert_No;
        public static string NoInternet_Heading = Language.Msg_NoInternetFound;
        public static string Login_InValidUserNameAndPassword = Language.Msg_ValidUsernamePassword;

        public static string Common_Continue = Language.Msg_WanttoContinue;

        public static string Extend_Limit = Language.Msg_ExceedingTimeLimit;

        public static string Booking_NotAuthorized = Language.Msg_NotAuthorizedtoBook;

        public static string Booking_EmailRequired = Language.Msg_ConfigureEmailAddress;

        /// <summary>
        /// Four separate API messages are kept, one per resource key, so callers can pick text for
        /// an internal error, a failed call, a lost connection or an empty result.
        /// </summary>
        public static string API_Internal_Error = Language.Msg_InternalError;

        public static string API_Fail_Error = Language.Msg_ApiFailError;

        public static string API_Internet_Error = Language.Msg_ApiInternetError;

        public static string API_NoResponse = Language.Msg_ApiNoResult;

        public static string Un_Authorized = Language.Msg_UnAuthorized;

        public static string Booking_StartTime_Now = Language.Msg_BookingStartTimeNow;

        public static string Booking_EndTime_Now = Language.Msg_BookingEndTimeNow;

        public static string Booking_Endtime = Language.Msg_BookingEndtime;

        public static string Booking_BookingEndtime = Language.Msg_BookingBookingEndtime;

        public static string Booking_StartTime = Language.Msg_BookingStartTime;

        public static string Booking_Date_OutSideRange = Language.Msg_BookingDateOutSideRange;

        public static string Booking_EnterTitle = Language.Msg_BookingEnterTitle;

        public static string Booking_MaxLengthTitle = Language.Msg_BookingMaxLengthTitle;

        public static string Booking_MaxLengthNotes = Language.Msg_BookingMaxLengthNotes;

        public static string Booking_BookError = Language.Msg_BookingBookError;

        /// <summary>
        /// The detail and short variants of the confirmation and cancellation messages come from
        /// distinct resources, so each can be changed without affecting the other.
        /// </summary>
        public static string Booking_Confirmation_DetailMessage = Language.Msg_BookingConfirmationDetailMessage;

        public static string Booking_Cancellation_DetailMessage = Language.Msg_BookingCancellationDetailMessage;

        public static string Booking_Confirmation_Message = Language.Msg_BookingConfirmationMessage;

        public static string Booking_Cancellation_Message = Language.Msg_BookingCancellationMessage;

        public static string Booking_NoRecordFound = Language.Msg_BookingNoRecordFound;

        public static string Cancellation_Confirmation = Language.Msg_BookingCancellationConfirmation;

        public static string Booking_CheckIn_Success = Language.Msg_BookingCheckInSuccess;

        public static string Scan_Booked_Success = Language.Msg_ScanBookedSuccess;

        public static string Booking_CheckOut_Success = Language.Msg_BookingCheckOutSuccess;

        public static string Booking_Extend_Success = Language.Msg_BookingExtendSuccess;

        public static string Booking_Extend_Error = Language.Msg_BookingExtendError;

        public static string Booking_RoomError = Language.Msg_BookingRoomError;

        /// <summary>
        /// The Admin_ fields hold the texts for changing the API address or resource and for
        /// credential problems; the API change alert and the resource requirement each come in two
        /// numbered parts.
        /// </summary>
        public static string Admin_ApiChangeAlert1 = Language.Msg_AdminApiChangeAlert1;

        public static string Admin_ApiChangeAlert2 = Language.Msg_AdminApiChangeAlert2;

        public static string Admin_ApiURLNotValid = Language.Msg_AdminApiURLNotValid;

        public static string Admin_ApiURLConnectionFailed = Language.Msg_AdminApiURLConnectionFailed;

        public static string Admin_ExampleAPIUrlBase = Language.Msg_Admin_ExampleAPIUrlBase;

        public static string Admin_ResourceRequired = Language.Msg_Admin_ResourceRequired;

        public static string Admin_ResourceRequired2 = Language.Msg_Admin_ResourceRequired2;

        public static string Admin_ResourceChangeAlert = Language.Msg_AdminResourceChangeAlert;

        public static string Admin_NoResource_Configured = Language.Msg_AdminNoResourceConfigured;

        public static string Admin_Invalid_Credential = Language.Msg_AdminInvalidCredential;

        public static string Admin_Incomplete_Credential = Language.Msg_AdminIncompleteCredential;

        public static string Admin_Remove_Credential = Language.Msg_AdminRemoveCredential;

        /// <summary>
        /// The field name differs from its source: it reads the resource for a booking that is no
        /// longer available.
        /// </summary>
        public static string BookingNotFound = Language.Msg_BookingNoLongerAvailable;

        /// <summary>
        /// Upper-cased like Alert_OK, and unlike the next four labels it has no mixed-case copy.
        /// </summary>
        public static string Resource_Out_Of_Service = Language.Lb_RoomOutofService.ToUpper();

        public static string ResourceAvailable = Language.Lb_RoomAvailable;

        /// <summary>
        /// Reads the same resource as ResourceAvailable and upper-cases it, so views get both
        /// forms; CheckOut, CheckIn and ViewDetails repeat this pairing.
        /// </summary>
        public static string ResourceAvailable_Upper = Language.Lb_RoomAvailable.ToUpper();

        public static string CheckOut = Language.Lb_CheckOut;

        public static string CheckOut_Upper = Language.Lb_CheckOut.ToUpper();

        public static string CheckIn = Language.Lb_CheckIn;

        public static string CheckIn_Upper = Language.Lb_CheckIn.ToUpper();

        public static string ViewDetails = Language.Lb_ViewDetails;

        public static string ViewDetails_Upper = Language.Lb_ViewDetails.ToUpper();

        public static string Resource_SetupInProgress = Language.Lb_SetupInProgress;

        public static string Resource_BreakdownInProgress = Language.Lb_BreakdownInProgress;

        public static string Resource_NoMeetings = Language.Lb_NoMeetings;

        public static string Login_NotAdmin = Language.Msg_WanttoLogout;

        public static string Logout_Confirmation = Language.Msg_WanttoLogout;

        public static string PrivateMeeting = Language.Lb_PrivateMeeting;

        public static string Booking_Time_Conflict = Language.Msg_BookingTimeConflict;

        public static string Booking_Dependent_booking = Language.Msg_BookingDependentBooking;

        /// <summary>
        /// MinAPI, On and Off are short labels read straight from Lb_ resources without any case
        /// change.
        /// </summary>
        public static string MinAPI = Language.Lb_MinAPI;

        public static string On = Language.Lb_On;

        public static string Off = Language.Lb_Off;

        public static string MeetingRoomBooked = Language.Lb_MeetingRoomBooked;

        public static string SmartBooking = Language.Lb_SmartBooking;

        public static string Confidential = Language.Lb_Confidential;

        public static string AppCompatible = Language.Msg_AppCompatible;

        public static string Compatibility_NotSupported = Language.Msg_VersionnotsupportedbyAPI;

        public static string Compatibility_Error = Language.Msg_UnableValidateVersion;
        /// <summary>
        /// Reassigns every field from the Language properties, in the same order and with the same
        /// upper-casing as the declarations, so the cached text matches the new language. No change
        /// notification is raised, so a page that already copied a string shows the old text until
        /// it reads the field again. A field added above also has to be added here, or it keeps its
        /// first-load value until the app restarts.
        /// </summary>
        public static void Refresh()
        {
            // If nothing has read the class before, calling Refresh first runs the type
            // initializer, whose values these assignments then overwrite.
            Alert_Heading = Language.Msg_Alert;
            Conflict_Alert_Heading = Language.Msg_Conflict;
            Error_Heading = Language.Msg_Error;
            Info_Heading = Language.Msg_Info;
            // Keeps the upper-casing used by the initializer; without it the OK caption would
            // switch casing after a language change.
            Alert_OK =Language.Alert_OK.ToUpper();
            Alert_Cancel= Language.Alert_Cancel;
            Alert_Yes = Language.Alert_Yes;
            Alert_No = Language.Alert_No;
            NoInternet_Heading = Language.Msg_NoInternetFound;
            Login_InValidUserNameAndPassword = Language.Msg_ValidUsernamePassword;
            Common_Continue = Language.Msg_WanttoContinue;
            Extend_Limit = Language.Msg_ExceedingTimeLimit;
            Booking_NotAuthorized = Language.Msg_NotAuthorizedtoBook;
            Booking_EmailRequired = Language.Msg_ConfigureEmailAddress;
            API_Internal_Error = Language.Msg_InternalError;
            API_Fail_Error = Language.Msg_ApiFailError;
            API_Internet_Error = Language.Msg_ApiInternetError;
            API_NoResponse = Language.Msg_ApiNoResult;
            Un_Authorized = Language.Msg_UnAuthorized;
            Booking_StartTime_Now = Language.Msg_BookingStartTimeNow;
            Booking_EndTime_Now = Language.Msg_BookingEndTimeNow;
            Booking_Endtime = Language.Msg_BookingEndtime;
            Booking_BookingEndtime = Language.Msg_BookingBookingEndtime;
            Booking_StartTime = Language.Msg_BookingStartTime;
            Booking_Date_OutSideRange = Language.Msg_BookingDateOutSideRange;
            Booking_EnterTitle = Language.Msg_BookingEnterTitle;
            Booking_MaxLengthTitle = Language.Msg_BookingMaxLengthTitle;
            Booking_MaxLengthNotes = Language.Msg_BookingMaxLengthNotes;
            Booking_BookError = Language.Msg_BookingBookError;
            Booking_Confirmation_DetailMessage = Language.Msg_BookingConfirmationDetailMessage;
            Booking_Cancellation_DetailMessage = Language.Msg_BookingCancellationDetailMessage;
            Booking_Confirmation_Message = Language.Msg_BookingConfirmationMessage;
            Booking_Cancellation_Message = Language.Msg_BookingCancellationMessage;
            Booking_NoRecordFound = Language.Msg_BookingNoRecordFound;
            Cancellation_Confirmation = Language.Msg_BookingCancellationConfirmation;
            Booking_CheckIn_Success = Language.Msg_BookingCheckInSuccess;
            Scan_Booked_Success = Language.Msg_ScanBookedSuccess;
            Booking_CheckOut_Success = Language.Msg_BookingCheckOutSuccess;
            Booking_Extend_Success = Language.Msg_BookingExtendSuccess;
            Booking_Extend_Error = Language.Msg_BookingExtendError;
            Booking_RoomError = Language.Msg_BookingRoomError;
            Admin_ApiChangeAlert1 = Language.Msg_AdminApiChangeAlert1;
            Admin_ApiChangeAlert2 = Language.Msg_AdminApiChangeAlert2;
            Admin_ApiURLNotValid = Language.Msg_AdminApiURLNotValid;
            Admin_ApiURLConnectionFailed = Language.Msg_AdminApiURLConnectionFailed;
            Admin_ExampleAPIUrlBase = Language.Msg_Admin_ExampleAPIUrlBase;
            Admin_ResourceRequired = Language.Msg_Admin_ResourceRequired;
            Admin_ResourceRequired2 = Language.Msg_Admin_ResourceRequired2;
            Admin_ResourceChangeAlert = Language.Msg_AdminResourceChangeAlert;
            Admin_NoResource_Configured = Language.Msg_AdminNoResourceConfigured;
            Admin_Invalid_Credential = Language.Msg_AdminInvalidCredential;
            Admin_Incomplete_Credential = Language.Msg_AdminIncompleteCredential;
            Admin_Remove_Credential = Language.Msg_AdminRemoveCredential;
            BookingNotFound = Language.Msg_BookingNoLongerAvailable;
            // This line and the _Upper assignments below must keep their ToUpper calls to match
            // the declarations.
            Resource_Out_Of_Service = Language.Lb_RoomOutofService.ToUpper();
            ResourceAvailable = Language.Lb_RoomAvailable;
            ResourceAvailable_Upper = Language.Lb_RoomAvailable.ToUpper();
            CheckOut = Language.Lb_CheckOut;
            CheckOut_Upper = Language.Lb_CheckOut.ToUpper();
            CheckIn = Language.Lb_CheckIn;
            CheckIn_Upper = Language.Lb_CheckIn.ToUpper();
            ViewDetails = Language.Lb_ViewDetails;
            ViewDetails_Upper = Language.Lb_ViewDetails.ToUpper();
            Resource_SetupInProgress = Language.Lb_SetupInProgress;
            Resource_BreakdownInProgress = Language.Lb_BreakdownInProgress;
            Resource_NoMeetings = Language.Lb_NoMeetings;
            Login_NotAdmin = Language.Msg_WanttoLogout;
            Logout_Confirmation = Language.Msg_WanttoLogout;
            PrivateMeeting = Language.Lb_PrivateMeeting;
            Booking_Time_Conflict = Language.Msg_BookingTimeConflict;
            Booking_Dependent_booking = Language.Msg_BookingDependentBooking;
            MinAPI = Language.Lb_MinAPI;
            On = Language.Lb_On;
            Off = Language.Lb_Off;
            MeetingRoomBooked = Language.Lb_MeetingRoomBooked;
            SmartBooking = Language.Lb_SmartBooking;
            Confidential = Language.Lb_Confidential;
            AppCompatible = Language.Msg_AppCompatible;
            Compatibility_NotSupported = Language.Msg_VersionnotsupportedbyAPI;
            // Only the ToUpper lines can throw on a null resource value; if one does, Refresh
            // stops there and the fields assigned after it keep the previous language's text.
            Compatibility_Error = Language.Msg_UnableValidateVersion;

        }
    }
}
