// Part of the stand-in for the music web service: builds the app (services, URL segments, token check,
// timestamp header) and maps every endpoint group.
using System.Reflection;
using System.Text.RegularExpressions;

namespace GarvaTo.MusicService
{
    /// <summary>
    /// Builds the service. Endpoint groups are found by convention: every static class in this assembly whose
    /// name ends in "Endpoints" and that has a public static Map(WebApplication) is called, so a new group is
    /// just a new file under Endpoints/.
    /// </summary>
    public static class MusicServiceApp
    {
        /// <summary>HttpContext.Items key of the version segment ("1.x"), set only on API paths.</summary>
        public const string VersionKey = "ApiVersion";

        /// <summary>HttpContext.Items key of the country segment ("gb"), set when the path carried one.</summary>
        public const string CountryKey = "Country";

        private static readonly Regex VersionSegment = new Regex(@"^/(\d+\.x)(?=/|$)", RegexOptions.IgnoreCase);
        private static readonly Regex CountrySegment = new Regex(@"^/([a-zA-Z]{2})(?=/[^/])");

        public static WebApplication Build(string[] args, bool quiet = false)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            if (quiet)
            {
                builder.Logging.SetMinimumLevel(LogLevel.Warning);
            }

            builder.Services.AddSingleton(Catalogue.Load(Path.Combine(AppContext.BaseDirectory, "Data")));
            builder.Services.AddSingleton<UserStore>();

            var app = builder.Build();
            app.Use(StripSegmentsAndCheckToken);
            app.UseRouting();
            app.Use(CheckUserPath);

            foreach (var group in typeof(MusicServiceApp).Assembly.GetTypes().Where(t => t.IsAbstract && t.IsSealed && t.Name.EndsWith("Endpoints")))
            {
                group.GetMethod("Map", BindingFlags.Public | BindingFlags.Static, new[] { typeof(WebApplication) })?.Invoke(null, new object[] { app });
            }

            return app;
        }

        /// <summary>
        /// Adds the X-GarvaTo-Timestamp header (not on logs/), strips "/N.x" and then a 2-letter country segment
        /// followed by more path, keeps both in Items, drops a trailing slash, and refuses API paths without the
        /// token query parameter (401), except authorize/.
        /// </summary>
        private static Task StripSegmentsAndCheckToken(HttpContext context, Func<Task> next)
        {
            var path = context.Request.Path.Value ?? "/";
            var version = VersionSegment.Match(path);
            if (version.Success)
            {
                context.Items[VersionKey] = version.Groups[1].Value;
                path = path.Substring(version.Length);
                var country = CountrySegment.Match(path);
                if (country.Success)
                {
                    context.Items[CountryKey] = country.Groups[1].Value.ToLowerInvariant();
                    path = path.Substring(country.Length);
                }
            }

            if (path.Length > 1)
            {
                path = path.TrimEnd('/');
            }

            context.Request.Path = path.Length == 0 ? "/" : path;

            if (!path.StartsWith("/logs", StringComparison.OrdinalIgnoreCase))
            {
                context.Response.OnStarting(() =>
                {
                    context.Response.Headers["X-GarvaTo-Timestamp"] = DateTime.UtcNow.ToString("o");
                    return Task.CompletedTask;
                });
            }

            if (version.Success && string.IsNullOrEmpty(context.Request.Query["token"]) && !path.StartsWith("/authorize/", StringComparison.OrdinalIgnoreCase))
            {
                return Reply.Error(401, "token required").ExecuteAsync(context);
            }

            return next();
        }

        /// <summary>Refuses (401) a users/{userId}/... path unless the bearer token is that user's; "-" (no user) is left to its handler.</summary>
        private static Task CheckUserPath(HttpContext context, Func<Task> next)
        {
            var userId = context.GetRouteValue("userId") as string;
            return userId == null || userId == "-" || context.RequestServices.GetRequiredService<UserStore>().UserFor(context, userId) != null
                ? next()
                : Reply.Error(401, "the bearer token is not this user's").ExecuteAsync(context);
        }
    }
}
