// Part of the stand-in for the music web service: sign-in and account. Sign-in is a plain stand-in:
// it issues random tokens and user ids and remembers them; no credential is verified beyond being present.
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class AccountEndpoints
    {
        private const string AnonGrant = "urn:nokia:ent:oauth:grant-type:anonid";
        private const int ExpiresIn = 3600;

        public static void Map(WebApplication app)
        {
            app.MapPost("/token", Token);
            app.MapGet("/authorize/providers/{provider}/complete", Complete);
            app.MapPut("/users/{userId}", Merge);
            app.MapGet("/me", (HttpContext context, UserStore users) =>
            {
                var user = users.UserOf(context);
                return user == null ? Reply.Error(401, "a user token is required") : Reply.Of(Profile(user));
            });
        }

        /// <summary>POST 1.x/token/: anonid (new user, or the user of a sent refresh_token), refresh_token, client_credentials.</summary>
        private static async Task<IResult> Token(HttpContext context, UserStore users)
        {
            if (!((string)context.Request.Headers.Authorization ?? string.Empty).StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return Reply.Error(401, "invalid_client");
            }

            if (!context.Request.HasFormContentType)
            {
                return Reply.Error(400, "invalid_request");
            }

            var form = await context.Request.ReadFormAsync();
            UserState user;
            switch ((string)form["grant_type"])
            {
                case AnonGrant:
                    user = users.UserOfRefreshToken(form["refresh_token"]) ?? users.CreateUser("anonymous");
                    break;
                case "refresh_token":
                    user = users.UserOfRefreshToken(form["refresh_token"]);
                    if (user == null)
                    {
                        return Reply.Error(400, "invalid_grant");
                    }

                    break;
                case "client_credentials":
                    return Reply.Of(new JsonObject { ["access_token"] = users.IssueAccessToken(null), ["token_type"] = "Bearer", ["expires_in"] = ExpiresIn });
                default:
                    return Reply.Error(400, "unsupported_grant_type");
            }

            return Reply.Of(new JsonObject
            {
                ["access_token"] = users.IssueAccessToken(user.Id),
                ["token_type"] = "Bearer",
                ["expires_in"] = ExpiresIn,
                ["refresh_token"] = string.IsNullOrEmpty(form["refresh_token"]) ? users.IssueRefreshToken(user.Id) : (string)form["refresh_token"],
                ["userid"] = user.Id,
            });
        }

        /// <summary>
        /// GET 1.x/authorize/providers/{provider}/complete?state&amp;token|code&amp;redirected: 302 to a Location that
        /// carries a new authorization code for a known provider, or error/error_description.
        /// </summary>
        private static IResult Complete(string provider, HttpContext context, Catalogue catalogue)
        {
            var state = context.Query("state");
            var credential = context.Query("token", "code");
            string query;
            if (string.IsNullOrEmpty(state) || credential == null)
            {
                query = Error("invalid_request", "state and a token or code are required");
            }
            else if (!catalogue.Section("providers").Any(p => string.Equals((string)p, provider, StringComparison.OrdinalIgnoreCase)))
            {
                query = Error("unsupported_provider", "unknown provider " + provider);
            }
            else
            {
                query = "code=" + UserStore.NewId();
            }

            query += "&state=" + Uri.EscapeDataString(state ?? string.Empty);
            return Results.Redirect(context.BaseUrl() + "authorize/providers/" + Uri.EscapeDataString(provider) + "/result?" + query);

            static string Error(string error, string description)
            {
                return "error=" + error + "&error_description=" + Uri.EscapeDataString(description);
            }
        }

        /// <summary>PUT 1.x/users/{userId}/ with {"token","tokentype","authorizer"}: merges the bearer's account into the token's account (202).</summary>
        private static async Task<IResult> Merge(string userId, HttpContext context, UserStore users)
        {
            var source = users.UserFor(context, userId);

            var body = await context.ReadJsonAsync();
            var destination = users.UserOfAccessToken((string)body?["token"]);
            if (destination == null || (string)body["tokentype"] != "Bearer")
            {
                return Reply.Error(400, "invalid_token");
            }

            if (destination == source)
            {
                return Reply.Error(409, "an account cannot be merged into itself");
            }

            lock (source)
            {
                lock (destination)
                {
                    destination.Collection.AddRange(source.Collection.Where(id => !destination.Collection.Contains(id)));
                    foreach (var relationship in source.Relationships)
                    {
                        destination.Relationships.TryAdd(relationship.Key, (JsonObject)relationship.Value.DeepClone());
                    }

                }
            }

            return Reply.Status(202);
        }

        internal static JsonObject Profile(UserState user)
        {
            return new JsonObject { ["userid"] = user.Id, ["locale"] = user.Locale, ["provider"] = user.Provider };
        }
    }
}
