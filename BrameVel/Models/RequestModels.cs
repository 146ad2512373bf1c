/*
 * Request bodies posted to the booking server. Each class is built through its constructor and
 * serialized as it stands, with no checks on its values. Null lists or ids are passed through
 * unchanged.
 */
using System;
using System.Collections.Generic;

namespace BrameVel.Models
{
    /// <summary>
    /// Request body naming resources (capacity) or one id (property settings).
    /// </summary>
    public class ResourceIdRequestModel
    {
        /// <summary>
        /// Only Resources is set here, so Id stays null in the body. This shape is used for a
        /// capacity query.
        /// </summary>
        public ResourceIdRequestModel(List<object> resources)
        {
            Resources = resources;
        }

        /// <summary>
        /// Only Id is set here, so Resources stays null. This shape is used for property settings.
        /// </summary>
        public ResourceIdRequestModel(string id)
        {
            Id = id;
        }

        public string Id { get; set; }

        public List<object> Resources { get; set; }
    }

    public class ResourceGuestIdRequestModel
    {
        public ResourceGuestIdRequestModel(string resourceId)
        {
            ResourceId = resourceId;
        }

        public string ResourceId { get; set; }
    }

    public class FeatureIconRequestModel
    {
        /// <summary>
        /// The resource ids, the client application id and the time zone string are stored as
        /// given, with no parsing.
        /// </summary>
        public FeatureIconRequestModel(List<string> resourceIds, string clientApplicationId, string timeZone)
        {
            ResourceIds = resourceIds;
            ClientApplicationId = clientApplicationId;
            TimeZone = timeZone;
        }

        public List<string> ResourceIds { get; set; }

        public string ClientApplicationId { get; set; }

        public string TimeZone { get; set; }
    }

    public class BreRequestModel
    {
        /// <summary>
        /// The property id and the control ids are stored as given. An empty list posts an empty
        /// array.
        /// </summary>
        public BreRequestModel(string propertyId, List<string> controlIds)
        {
            PropertyId = propertyId;
            ControlIds = controlIds;
        }

        public string PropertyId { get; set; }

        public List<string> ControlIds { get; set; }
    }

    /// <summary>
    /// Asks for a resource's bookings in the Hours from StartDate (UTC).
    /// </summary>
    public class ResourceDateRequestModel
    {
        /// <summary>
        /// The window is StartDate plus Hours. For example, a StartDate of 08:00 UTC with Hours set
        /// to 24 covers up to 08:00 UTC on the next day. StartDate keeps whatever DateTimeKind it
        /// was given.
        /// </summary>
        public ResourceDateRequestModel(DateTime startDate, int hours, string resourceId)
        {
            StartDate = startDate;
            Hours = hours;
            ResourceId = resourceId;
        }

        public DateTime StartDate { get; set; }

        public int Hours { get; set; }

        public string ResourceId { get; set; }
    }

    public class AppSettingRequestModel
    {
        public AppSettingRequestModel(string clientApplicationId)
        {
            ClientApplicationId = clientApplicationId;
        }

        public string ClientApplicationId { get; set; }
    }

    public class UserRequestModel
    {
        public UserRequestModel(string appUserId)
        {
            AppUserId = appUserId;
        }

        public string AppUserId { get; set; }
    }

    /// <summary>
    /// Names a booking item and the user acting on it.
    /// </summary>
    public class BookingRequestModel
    {
        /// <summary>
        /// Carries the booking item, the acting user and the client application together in one
        /// body.
        /// </summary>
        public BookingRequestModel(string bookingItemId, string userId, string clientApplicationId)
        {
            BookingItemId = bookingItemId;
            UserId = userId;
            ClientApplicationId = clientApplicationId;
        }

        public string BookingItemId { get; set; }

        public string UserId { get; set; }

        public string ClientApplicationId { get; set; }
    }
}
