// Stands in for the BrameVel booking server: its data, seeded from data.json, and its booking rules.
using System.Text.Json;
using BrameVel.Utilities;

namespace BrameVel.Server
{
    /// <summary>
    /// Booking states shared with the app (Enums.BookingStatus); BookingItemStatus there is Confirmed here.
    /// </summary>
    public enum MeetingStatus
    {
        FutureBooking = 0,
        Confirmed = 1,
        InProgress = 2,
        Finished = 3,
        NoShow = 4,
        Cancelled = 5
    }

    /// <summary>
    /// The server's whole state: read from the data file, then changed in memory by the panel's calls.
    /// Calls that read or change bookings or tokens lock it, as Kestrel serves calls side by side.
    /// </summary>
    public class BookingState
    {
        public const string CanBook = "0809fd93-a06f-4002-885d-35295dbea98a";
        public const string CanCancel = "e62c46f3-e1c7-43a0-a88d-31935a1641f8";
        public const string IsAdmin = "ca534f78-1289-4908-9093-bae433f3043c";

        public string WebAppVersion { get; set; }
        public ApiAccount ApiAccount { get; set; }
        public Compatibility Compatibility { get; set; }
        public List<Language> Languages { get; set; }
        public List<PropertyData> Properties { get; set; }
        public List<Room> Rooms { get; set; }
        public List<UserData> Users { get; set; }
        public List<RoleData> Roles { get; set; }
        public Dictionary<string, string> MobileSettings { get; set; }
        public List<StatusData> Statuses { get; set; }
        public List<BookingData> Bookings { get; set; }
        public Dictionary<string, string> Images { get; set; }

        /// <summary>
        /// What the panel posted to /api/Logs/LogError, oldest first.
        /// </summary>
        public List<LogEntry> ErrorLog { get; } = new List<LogEntry>();

        /// <summary>
        /// When the server started; the seeded bookings are placed relative to it.
        /// </summary>
        public DateTime Started { get; private set; }

        private readonly Dictionary<string, DateTime> tokens = new Dictionary<string, DateTime>();

        /// <summary>
        /// Reads the data file and places its bookings around the current minute.
        /// </summary>
        public static BookingState Load(string dataFile)
        {
            var state = JsonSerializer.Deserialize<BookingState>(File.ReadAllText(dataFile));
            var now = DateTime.UtcNow;
            state.Started = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMinute, DateTimeKind.Utc);
            foreach (var room in state.Rooms)
            {
                room.PropertyName = state.Properties.First(p => p.PropertyId == room.PropertyId).Name;
            }
            foreach (var b in state.Bookings)
            {
                b.StartTime = state.Started.AddMinutes(b.StartOffsetMinutes);
                b.EndTime = b.StartTime.AddMinutes(b.DurationMinutes);
                b.CreatedBy ??= b.HostUserId;
            }
            return state;
        }

        /// <summary>
        /// The password grant of the service account; null when the account or grant is wrong.
        /// </summary>
        public object IssueToken(string userName, string password, string grantType)
        {
            lock (this)
            {
                if (grantType != "password" || !string.Equals(userName, ApiAccount.UserName, StringComparison.OrdinalIgnoreCase) || password != ApiAccount.Password)
                {
                    return null;
                }
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = DateTime.UtcNow.AddSeconds(ApiAccount.TokenLifetimeSeconds);
                return new { access_token = token, token_type = "bearer", expires_in = ApiAccount.TokenLifetimeSeconds.ToString() };
            }
        }

        /// <summary>
        /// True for an Authorization header carrying a token this server issued and that has not expired.
        /// </summary>
        public bool IsTokenValid(string authorization)
        {
            lock (this)
            {
                return authorization.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase)
                    && tokens.TryGetValue(authorization.Substring(7).Trim(), out DateTime expires) && expires > DateTime.UtcNow;
            }
        }

        /// <summary>
        /// The panel is compatible when it is the app this server serves, at the lowest version or later.
        /// </summary>
        public object CheckCompatibility(string consumerType, string version)
        {
            bool compatible = string.Equals(consumerType, Compatibility.ConsumerType, StringComparison.OrdinalIgnoreCase)
                && System.Version.TryParse(version, out var given) && given >= System.Version.Parse(Compatibility.MinimumVersion);
            return new
            {
                Message = compatible ? "Compatible" : $"{consumerType} {version} is not supported; version {Compatibility.MinimumVersion} or later is needed.",
                IsCompatible = compatible,
                Compatibility.AllowApiConfiguration
            };
        }

        /// <summary>
        /// Keeps an error report from the panel.
        /// </summary>
        public void LogError(string errorMessage, string contextMessage, string stackTrace)
        {
            lock (this)
            {
                ErrorLog.Add(new LogEntry(errorMessage, contextMessage, stackTrace));
            }
        }

        /// <summary>
        /// Rooms whose name, property or id holds the text; busy rooms (a live booking covering now) are left out on request.
        /// </summary>
        public List<Room> Search(string text, bool hideWhenBusy)
        {
            lock (this)
            {
                var now = DateTime.UtcNow;
                return Rooms.Where(r => (r.DisplayName.Contains(text, StringComparison.OrdinalIgnoreCase) || r.PropertyName.Contains(text, StringComparison.OrdinalIgnoreCase) || r.ResourceId.Contains(text, StringComparison.OrdinalIgnoreCase))
                    && !(hideWhenBusy && Bookings.Any(b => b.ResourceId == r.ResourceId && b.IsLive && b.From <= now && now < b.To))).ToList();
            }
        }

        /// <summary>
        /// A room by id, or null.
        /// </summary>
        public Room Room(string resourceId) => Rooms.FirstOrDefault(r => r.ResourceId == resourceId);

        /// <summary>
        /// A property by id, or null.
        /// </summary>
        public PropertyData Property(string propertyId) => Properties.FirstOrDefault(p => p.PropertyId == propertyId);

        /// <summary>
        /// The user's reply to a login by user name or e-mail address: the password arrives as the app's Cryptography.Encrypt of it.
        /// </summary>
        public object Login(string userName, string encryptedPassword)
        {
            var user = Users.FirstOrDefault(u => (string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase) || string.Equals(u.EmailAddress, userName, StringComparison.OrdinalIgnoreCase)) && Cryptography.Encrypt(u.Password) == encryptedPassword);
            return user == null ? new { IsAuthenticated = false, Message = "Invalid user name or password." } : ToUser(user);
        }

        /// <summary>
        /// The user with that id, as a one-element list (empty when unknown).
        /// </summary>
        public List<object> UserDetail(string appUserId) => Users.Where(u => u.AppUserId == appUserId).Select(ToUser).ToList();

        private object ToUser(UserData u)
        {
            var rights = Rights(u);
            return new
            {
                u.RoleId, u.DisplayName, u.EmailAddress, u.AppUserId, IsAuthenticated = true, Message = "", u.PrimaryPropertyId,
                CanBook = rights.Contains(CanBook), CanCancel = rights.Contains(CanCancel), IsAdmin = rights.Contains(IsAdmin), IsDefaultUser = false
            };
        }

        private List<string> Rights(UserData u) => Roles.Where(r => r.RoleId == u.RoleId).SelectMany(r => r.FunctionalityIds).ToList();

        /// <summary>
        /// The user groups of a role with their rights; none for an empty or unknown role.
        /// </summary>
        public object RoleGroups(string roleId, string propertyId) => Roles.Where(r => r.RoleId == roleId).Select(r => new
        {
            r.UserGroupId, PropertyId = propertyId, r.RoleId,
            FunctionalityUserGroupList = r.FunctionalityIds.Select(f => new { FunctionalityUserGroupId = r.UserGroupId + ":" + f, FunctionalityId = f, r.UserGroupId })
        });

        /// <summary>
        /// Booking item statuses, each with its display name in the given language.
        /// </summary>
        public object StatusList(string language) => Statuses.Select(s => new
        {
            s.BookingItemStatusId, IsActive = true, s.DisplayName, s.StatusName, s.AffectsAvailability, s.DisplayColour, s.TextColour, s.Sequence,
            LocalDisplayName = s.LocalDisplayNames.GetValueOrDefault(language ?? "", s.DisplayName)
        });

        /// <summary>
        /// Bookings of a room, cancelled ones aside, that overlap the window (setup and breakdown included).
        /// </summary>
        public List<object> BookingsByResource(string resourceId, DateTime startDate, double hours)
        {
            lock (this)
            {
                var from = Utc(startDate);
                return Bookings.Where(b => b.ResourceId == resourceId && b.MeetingStatus != MeetingStatus.Cancelled && b.From < from.AddHours(hours) && b.To > from)
                    .OrderBy(b => b.From).Select(b => ToApi(b)).ToList();
            }
        }

        /// <summary>
        /// One booking by id, unless cancelled.
        /// </summary>
        public object MyBooking(string bookingId)
        {
            lock (this)
            {
                var found = Bookings.Where(b => b.BookingId == bookingId && b.MeetingStatus != MeetingStatus.Cancelled).Select(b => ToApi(b)).ToList();
                return new { Bookings = found, TotalCount = found.Count };
            }
        }

        /// <summary>
        /// Books a room now or later today for the posting user, unless a rule refuses it.
        /// </summary>
        public object QuickBook(ApiRequest r)
        {
            lock (this)
            {
                var room = Room(r.ResourceId);
                var user = Users.FirstOrDefault(u => u.AppUserId == r.BookingCurrentUserId);
                var host = Users.FirstOrDefault(u => string.Equals(u.EmailAddress, r.HostEmailAddress, StringComparison.OrdinalIgnoreCase)) ?? user;
                DateTime start = Utc(r.StartTime), end = Utc(r.EndTime), now = DateTime.UtcNow;
                string refusal = room == null || !room.IsActive ? "This room cannot be booked."
                    : user == null || !Rights(user).Contains(CanBook) ? "This user may not book."
                    : string.IsNullOrWhiteSpace(r.Title) || r.Title.Length > 300 ? "A title of up to 300 characters is needed."
                    : start >= end || end <= now ? "The booking must end after its start and after now."
                    : start < now.AddMinutes(-Setting(room, "ddlTimeSlot")) ? "The booking cannot start in the past."
                    : LocalDate(room, start) != LocalDate(room, end.AddTicks(-1)) ? "The booking must end on the day it starts."
                    : !InOfficeHours(room, start, end) ? "The room can only be booked in office hours."
                    : Overlaps(room.ResourceId, start, end, null) ? "The room is already booked at that time." : null;
                if (refusal != null)
                {
                    return new { WasBookingProcessed = false, Message = refusal };
                }
                string statusId = Statuses.Any(s => s.BookingItemStatusId == r.BookingItemStatusId) ? r.BookingItemStatusId
                    : MobileSettings[room.IsRequireAuth ? "ddlBrameVelDefaultRequireAuthStatus" : "ddlBrameVelDefaultStatus"];
                var booking = new BookingData
                {
                    BookingId = Guid.NewGuid().ToString(), BookingItemId = Guid.NewGuid().ToString(), ReferenceNumber = "BK-" + (1001 + Bookings.Count),
                    ResourceId = room.ResourceId, Title = r.Title, HostUserId = host.AppUserId, CreatedBy = user.AppUserId,
                    StartTime = start, EndTime = end, MeetingStatus = MeetingStatus.Confirmed, BookingItemStatusId = statusId
                };
                Bookings.Add(booking);
                return ToApi(booking);
            }
        }

        /// <summary>
        /// Moves a live booking's end, within its day and clear of the room's other bookings.
        /// </summary>
        public object Extend(ApiRequest r)
        {
            lock (this)
            {
                var b = Bookings.FirstOrDefault(x => x.BookingId == r.BookingId);
                DateTime end = Utc(r.NewEndTime);
                string refusal = b == null || !b.IsLive || (r.ResourceId != null && r.ResourceId != b.ResourceId) ? "This booking cannot be extended."
                    : end <= b.StartTime || end <= DateTime.UtcNow ? "The new end must be after the start and after now."
                    : LocalDate(Room(b.ResourceId), b.StartTime) != LocalDate(Room(b.ResourceId), end.AddTicks(-1)) ? "The booking must end on the day it starts."
                    : !InOfficeHours(Room(b.ResourceId), b.StartTime, end) ? "The room can only be booked in office hours."
                    : Overlaps(b.ResourceId, b.From, end.AddMinutes(b.BreakdownTime), b.BookingId) ? "The room is booked after this meeting." : null;
                if (refusal != null)
                {
                    return new { ReferenceNumber = b?.ReferenceNumber, WasBookingProcessed = false, Message = refusal };
                }
                b.EndTime = end;
                return ToApi(b);
            }
        }

        /// <summary>
        /// Checks a confirmed booking in, from its start until the property's auto-release time has passed.
        /// </summary>
        public object CheckIn(string bookingItemId)
        {
            lock (this)
            {
                var b = Bookings.FirstOrDefault(x => x.BookingItemId == bookingItemId);
                var now = DateTime.UtcNow;
                string refusal = b == null || b.MeetingStatus != MeetingStatus.Confirmed ? "Only a booking not yet checked in can be checked in."
                    : now < b.StartTime || now > b.StartTime.AddMinutes(Setting(Room(b.ResourceId), "txtAutoReleaseTimeout")) || now >= b.EndTime ? "Check-in is closed for this booking." : null;
                if (refusal == null)
                {
                    b.MeetingStatus = MeetingStatus.InProgress;
                }
                return new { Message = refusal ?? "" };
            }
        }

        /// <summary>
        /// Ends a meeting in progress now, which frees the room.
        /// </summary>
        public object CheckOut(string bookingItemId)
        {
            lock (this)
            {
                var b = Bookings.FirstOrDefault(x => x.BookingItemId == bookingItemId);
                if (b == null || b.MeetingStatus != MeetingStatus.InProgress)
                {
                    return new { Message = "Only a booking in progress can be checked out." };
                }
                b.MeetingStatus = MeetingStatus.Finished;
                if (DateTime.UtcNow < b.EndTime)
                {
                    b.EndTime = DateTime.UtcNow;
                }
                return new { Message = "" };
            }
        }

        /// <summary>
        /// Cancels a booking not yet checked in, for a user with the cancel right or the booking's own host or creator.
        /// </summary>
        public object Cancel(string bookingId, string userId)
        {
            lock (this)
            {
                var b = Bookings.FirstOrDefault(x => x.BookingId == bookingId);
                var user = Users.FirstOrDefault(u => u.AppUserId == userId);
                string refusal = b == null || (b.MeetingStatus != MeetingStatus.Confirmed && b.MeetingStatus != MeetingStatus.FutureBooking) ? "Only a booking not yet checked in can be cancelled."
                    : user == null || !(Rights(user).Contains(CanCancel) || b.HostUserId == userId || b.CreatedBy == userId) ? "This user may not cancel the booking." : null;
                if (refusal != null)
                {
                    return new { ReferenceNumber = b?.ReferenceNumber, WasBookingProcessed = false, Message = refusal };
                }
                b.MeetingStatus = MeetingStatus.Cancelled;
                return ToApi(b);
            }
        }

        /// <summary>
        /// Releases a confirmed booking nobody checked in to once the property's auto-release time has passed.
        /// </summary>
        public object NoShow(string bookingItemId, string userId)
        {
            lock (this)
            {
                var b = Bookings.FirstOrDefault(x => x.BookingItemId == bookingItemId);
                string refusal = b == null || b.MeetingStatus != MeetingStatus.Confirmed || b.IsDependentBooking == true ? "Only a confirmed booking can be released."
                    : !Users.Any(u => u.AppUserId == userId) ? "Unknown user."
                    : DateTime.UtcNow <= b.StartTime.AddMinutes(Setting(Room(b.ResourceId), "txtAutoReleaseTimeout")) ? "The booking's release time has not come yet." : null;
                if (refusal == null)
                {
                    b.MeetingStatus = MeetingStatus.NoShow;
                }
                return new { Message = refusal ?? "" };
            }
        }

        private bool Overlaps(string resourceId, DateTime from, DateTime to, string exceptBookingId) =>
            Bookings.Any(o => o.ResourceId == resourceId && o.BookingId != exceptBookingId && o.IsLive && o.From < to && from < o.To);

        private int Setting(Room room, string controlId) => int.Parse(Property(room.PropertyId).Settings[controlId]);

        /// <summary>
        /// The time at the property for a UTC time; TimeZoneGMT is an offset written "+hh:mm" or "-hh:mm".
        /// </summary>
        private DateTime Local(Room room, DateTime utc)
        {
            string zone = Property(room.PropertyId).TimeZoneGMT;
            var offset = TimeSpan.Parse(zone.Substring(1));
            return zone[0] == '-' ? utc - offset : utc + offset;
        }

        private DateTime LocalDate(Room room, DateTime utc) => Local(room, utc).Date;

        /// <summary>
        /// Where the property does not allow bookings outside office hours, a booking lies between
        /// the opening time and the closing time plus the extended hours.
        /// </summary>
        private bool InOfficeHours(Room room, DateTime start, DateTime end)
        {
            var bre = Property(room.PropertyId).BreSettings;
            var day = LocalDate(room, start);
            return bool.Parse(bre["rdbOfficeHourBookingAllowed"])
                || (Local(room, start) >= day + TimeSpan.Parse(bre["dtpickStart"])
                    && Local(room, end) <= day + TimeSpan.Parse(bre["dtpickEnd"]) + TimeSpan.FromHours(int.Parse(bre["txtOfficeExtentedHours"])));
        }

        /// <summary>
        /// A time the panel sent: with "Z" or an offset it is converted, without one it is UTC.
        /// </summary>
        private static DateTime Utc(DateTime value) => value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : DateTime.SpecifyKind(value, DateTimeKind.Utc);

        /// <summary>
        /// A booking as the app's Booking model reads it.
        /// </summary>
        private object ToApi(BookingData b)
        {
            var room = Room(b.ResourceId);
            var host = Users.First(u => u.AppUserId == b.HostUserId);
            var item = new
            {
                b.ResourceId, room.DisplayName, b.BookingItemId, StartWithSetUpTime = b.From, FinishWithBreakDownTime = b.To, b.SetupTime, b.BreakdownTime, b.MeetingStatus
            };
            var attendees = new[] { new { host.AppUserId, Name = host.DisplayName, BookingRole = "Host", b.ResourceId } }
                .Concat(Users.Where(u => b.AttendeeIds.Contains(u.AppUserId)).Select(u => new { u.AppUserId, Name = u.DisplayName, BookingRole = "Attendee", b.ResourceId }));
            return new
            {
                b.BookingId, b.BookingItemId, b.ReferenceNumber, b.Title, Host = host.DisplayName, b.CreatedBy, b.StartTime, b.EndTime,
                item.StartWithSetUpTime, item.FinishWithBreakDownTime, b.MeetingStatus,
                BookingStatus = Statuses.FirstOrDefault(s => s.BookingItemStatusId == b.BookingItemStatusId)?.DisplayName,
                b.IsDependentBooking, WasBookingProcessed = true,
                Resources = new { ResourceItems = new[] { item } },
                Attendees = new { AttendeeItems = attendees },
                AddOns = new { AddOnItems = b.AddOns.Select(a => new { ParentBookingItemId = b.BookingItemId, a.ResourceTypeName, a.ResourceName, a.ResourceQuantity }) }
            };
        }
    }

    /// <summary>
    /// Every field any of the panel's JSON bodies carries; each call reads its own (names match case-insensitively).
    /// </summary>
    public class ApiRequest
    {
        public string ConsumerType { get; set; }
        public string Version { get; set; }
        public string ErrorMessage { get; set; }
        public string ContextMessage { get; set; }
        public string StackTrace { get; set; }
        public string SearchText { get; set; }
        public bool HideResourceWhenBusy { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Id { get; set; }
        public string PropertyId { get; set; }
        public List<string> ControlIds { get; set; }
        public List<ApiRequest> Resources { get; set; }
        public List<string> ResourceIds { get; set; }
        public string ResourceId { get; set; }
        public DateTime StartDate { get; set; }
        public double Hours { get; set; }
        public string AppUserId { get; set; }
        public string UserId { get; set; }
        public string RoleId { get; set; }
        public string MyProperty { get; set; }
        public string PreferedLanguage { get; set; }
        public string BookingId { get; set; }
        public string BookingItemId { get; set; }
        public string BookingCurrentUserId { get; set; }
        public DateTime NewEndTime { get; set; }
        public string Title { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string HostEmailAddress { get; set; }
        public string BookingItemStatusId { get; set; }
    }

    /// <summary>
    /// One error report from the panel.
    /// </summary>
    public record LogEntry(string ErrorMessage, string ContextMessage, string StackTrace);

    /// <summary>
    /// The service account the panel signs in with at /token, and how long its tokens last.
    /// </summary>
    public class ApiAccount
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public int TokenLifetimeSeconds { get; set; }
    }

    /// <summary>
    /// The app the server accepts and the lowest version of it.
    /// </summary>
    public class Compatibility
    {
        public string ConsumerType { get; set; }
        public string MinimumVersion { get; set; }
        public bool AllowApiConfiguration { get; set; }
    }

    /// <summary>
    /// A language the panel may be shown in.
    /// </summary>
    public class Language
    {
        public string CountryId { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// A building: its time zone offset, booking rules (BreSettings) and property settings.
    /// </summary>
    public class PropertyData
    {
        public string PropertyId { get; set; }
        public string Name { get; set; }
        public string TimeZoneGMT { get; set; }
        public Dictionary<string, string> BreSettings { get; set; }
        public Dictionary<string, string> Settings { get; set; }
    }

    /// <summary>
    /// A room, written out as the app's Resource model reads it.
    /// </summary>
    public class Room
    {
        public string ResourceId { get; set; }
        public string DisplayName { get; set; }
        public string PropertyId { get; set; }
        public string PropertyName { get; set; }
        public string ResourceAddress { get; set; }
        public string Notes { get; set; }
        public int Capacity { get; set; }
        public bool IsActive { get; set; }
        public bool IsRequireAuth { get; set; }
        public string ScanCode { get; set; }
        public string ImageFileUrl { get; set; }
        public List<FeatureIcon> FeatureIcons { get; set; }
    }

    /// <summary>
    /// A room feature, drawn from an image file or a Material glyph.
    /// </summary>
    public class FeatureIcon
    {
        public string FeatureIconName { get; set; }
        public string ImageFileUrl { get; set; }
        public string ToolTip { get; set; }
        public string ResourceFeatureMaterialIconName { get; set; }
    }

    /// <summary>
    /// A user with the plain password the server checks logins against.
    /// </summary>
    public class UserData
    {
        public string AppUserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public string RoleId { get; set; }
        public string PrimaryPropertyId { get; set; }
    }

    /// <summary>
    /// A role and the functionality ids (rights) its user group grants.
    /// </summary>
    public class RoleData
    {
        public string RoleId { get; set; }
        public string UserGroupId { get; set; }
        public List<string> FunctionalityIds { get; set; }
    }

    /// <summary>
    /// A booking item status, with its display name per language.
    /// </summary>
    public class StatusData
    {
        public string BookingItemStatusId { get; set; }
        public string StatusName { get; set; }
        public string DisplayName { get; set; }
        public bool AffectsAvailability { get; set; }
        public string DisplayColour { get; set; }
        public string TextColour { get; set; }
        public int Sequence { get; set; }
        public Dictionary<string, string> LocalDisplayNames { get; set; }
    }

    /// <summary>
    /// A booking of one room. Start and end are the meeting's own times; setup comes before and breakdown after.
    /// </summary>
    public class BookingData
    {
        public string BookingId { get; set; }
        public string BookingItemId { get; set; }
        public string ReferenceNumber { get; set; }
        public string ResourceId { get; set; }
        public string Title { get; set; }
        public string HostUserId { get; set; }
        public string CreatedBy { get; set; }
        public int StartOffsetMinutes { get; set; }
        public int DurationMinutes { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int SetupTime { get; set; }
        public int BreakdownTime { get; set; }
        public MeetingStatus MeetingStatus { get; set; }
        public string BookingItemStatusId { get; set; }
        public bool? IsDependentBooking { get; set; }
        public List<string> AttendeeIds { get; set; } = new List<string>();
        public List<AddOn> AddOns { get; set; } = new List<AddOn>();

        public DateTime From => StartTime.AddMinutes(-SetupTime);
        public DateTime To => EndTime.AddMinutes(BreakdownTime);
        public bool IsLive => MeetingStatus == MeetingStatus.FutureBooking || MeetingStatus == MeetingStatus.Confirmed || MeetingStatus == MeetingStatus.InProgress;
    }

    /// <summary>
    /// Something ordered with a booking, such as catering.
    /// </summary>
    public class AddOn
    {
        public string ResourceTypeName { get; set; }
        public string ResourceName { get; set; }
        public int ResourceQuantity { get; set; }
    }
}
