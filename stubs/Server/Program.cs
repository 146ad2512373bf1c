// Stands in for the BrameVel booking server: every HTTP endpoint the room panel calls.
using System.Text.RegularExpressions;

namespace BrameVel.Server
{
    /// <summary>
    /// Starts the server stand-in. A test calls Build with "--urls http://127.0.0.1:0", then StartAsync,
    /// reads the bound address from Urls and the state from Services (BookingState), and stops it.
    /// </summary>
    public class BookingServer
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Builds the server on its state, read from dataFile or the data.json beside this assembly.
        /// </summary>
        public static WebApplication Build(string[] args, string dataFile = null)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            // A null naming policy keeps property names as declared, where ASP.NET Core's JSON
            // default would make them camelCase.
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var state = BookingState.Load(dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(BookingServer).Assembly.Location), "data.json"));
            builder.Services.AddSingleton(state);
            var app = builder.Build();

            // The panel joins its base address and "/api/..." as text, so a base ending in '/' gives "//api/...".
            // Everything but the token, diagnostics and images needs a token this server issued.
            app.Use((context, next) =>
            {
                context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value, "/{2,}", "/"));
                string path = context.Request.Path.Value;
                bool open = path.Equals("/token", StringComparison.OrdinalIgnoreCase)
                    || path.StartsWith("/api/Diagnostics/", StringComparison.OrdinalIgnoreCase) || path.StartsWith("/api/Image/", StringComparison.OrdinalIgnoreCase);
                if (!open && !state.IsTokenValid(context.Request.Headers.Authorization.ToString()))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return Task.CompletedTask;
                }
                return next(context);
            });
            app.UseRouting();

            app.MapPost("/token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                var token = state.IssueToken(form["username"], form["password"], form["grant_type"]);
                return token == null ? Results.Json(new { error = "invalid_grant" }, statusCode: StatusCodes.Status400BadRequest) : Results.Json(token);
            });
            app.MapPost("/api/ConsumerCompatibility/CheckCompatibility", (ApiRequest r) => state.CheckCompatibility(r.ConsumerType, r.Version));
            string buildDate = File.GetLastWriteTimeUtc(typeof(BookingServer).Assembly.Location).ToString("o");
            app.MapGet("/api/Diagnostics/TestApiConnection", () => new { BuildDate = buildDate, IsConnect = true, WebAppBuildDate = buildDate });
            app.MapGet("/api/Diagnostics/GetVersionInfo", () => new { state.WebAppVersion, Version = state.WebAppVersion });
            app.MapPost("/api/Logs/LogError", (ApiRequest r) =>
            {
                state.LogError(r.ErrorMessage, r.ContextMessage, r.StackTrace);
                return true;
            });
            app.MapGet("/api/Language", () => state.Languages);
            app.MapPost("/api/Resource/SearchResourceList", (ApiRequest r) => state.Search(r.SearchText, r.HideResourceWhenBusy));
            app.MapPost("/api/Account/Login", (ApiRequest r) => state.Login(r.UserName, r.Password));
            app.MapPost("/api/Setting/GetMobileSetting", () => state.MobileSettings.Select(s => new { ControlId = s.Key, s.Value }));
            app.MapGet("/api/ResourceOnlyInfo/{resourceId}", (string resourceId) =>
                state.Room(resourceId) is Room room ? Results.Json(room) : Results.Text("null", "application/json"));
            app.MapGet("/api/PropertyInfo/{propertyId}", (string propertyId) =>
                state.Properties.Where(p => p.PropertyId == propertyId).Select(p => new { p.PropertyId, p.Name, p.TimeZoneGMT }));
            app.MapPost("/api/Resource/ResourceCapacity", (ApiRequest r) => new
            {
                WorkspaceCapacityResponse = r.Resources.Select(x => state.Room(x.ResourceId)).Where(x => x != null).Select(x => new { x.ResourceId, MaxCapacity = x.Capacity })
            });
            app.MapPost("/api/Resource/FeatureIcon", (ApiRequest r) =>
                r.ResourceIds.Select(state.Room).Where(x => x != null).Select(x => new { x.ResourceId, x.FeatureIcons }));
            app.MapPost("/api/BreSettings", (ApiRequest r) => Settings(state.Property(r.PropertyId)?.BreSettings, r.ControlIds));
            app.MapPost("/api/PropertySetting", (ApiRequest r) => Settings(state.Property(r.Id)?.Settings, null));
            app.MapPost("/api/Booking/GetBookingsByResourceId", (ApiRequest r) => state.BookingsByResource(r.ResourceId, r.StartDate, r.Hours));
            app.MapPost("/api/Booking/NoShow", (ApiRequest r) => state.NoShow(r.BookingItemId, r.UserId));
            app.MapPost("/api/AppUserDetail", (ApiRequest r) => state.UserDetail(r.AppUserId));
            app.MapPost("/api/RoleUserGroup", (ApiRequest r) => state.RoleGroups(r.RoleId, r.MyProperty));
            app.MapPost("/api/BookingItemStatus/ByCriteria", (ApiRequest r) => state.StatusList(r.PreferedLanguage));
            app.MapPost("/api/Booking/MyBooking", (ApiRequest r) => state.MyBooking(r.Id));
            app.MapPost("/api/Booking/ExtendBooking", (ApiRequest r) => state.Extend(r));
            app.MapPost("/api/Booking/CheckIn", (ApiRequest r) => state.CheckIn(r.BookingItemId));
            app.MapPost("/api/Booking/CancelBooking", (ApiRequest r) => state.Cancel(r.BookingId, r.UserId));
            app.MapPost("/api/Booking/CheckOut", (ApiRequest r) => state.CheckOut(r.BookingItemId));
            app.MapPost("/api/Booking/QuickBook", (ApiRequest r) => state.QuickBook(r));
            app.MapGet("/api/Image/{folder}/{file}", (string folder, string file) =>
                state.Images.TryGetValue(folder + "/" + file, out string svg) ? Results.Text(svg, "image/svg+xml") : Results.NotFound());
            return app;
        }

        /// <summary>
        /// Settings as the app's BRESetting list reads them, only the asked-for ones when controlIds is given.
        /// </summary>
        private static IEnumerable<object> Settings(Dictionary<string, string> settings, List<string> controlIds) =>
            (settings ?? new Dictionary<string, string>()).Where(s => controlIds == null || controlIds.Contains(s.Key)).Select(s => new { ControlId = s.Key, s.Value });
    }
}
