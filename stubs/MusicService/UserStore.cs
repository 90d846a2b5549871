// Part of the stand-in for the music web service: per-user state kept in memory, and the tokens it issued.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService
{
    /// <summary>
    /// One user's state. Lock the instance (lock (user) { ... }) around reads and writes of its collections.
    /// Other endpoint groups add their own fields in their own file: "public sealed partial class UserState { ... }".
    /// </summary>
    public sealed partial class UserState
    {
        public UserState(string id, string provider)
        {
            this.Id = id;
            this.Provider = provider;
        }

        public string Id { get; }

        /// <summary>"anonymous" or the sign-in provider's name.</summary>
        public string Provider { get; }

        public string Locale { get; } = "en-gb";

        /// <summary>Relationships by "{type}/{entity id}" (favourite, unfavourite...), as JSON replies hold them.</summary>
        public Dictionary<string, JsonObject> Relationships { get; } = new Dictionary<string, JsonObject>();

        /// <summary>Catalogue ids in the user's collection, in the order added.</summary>
        public List<string> Collection { get; } = new List<string>();

        /// <summary>Preferences by name.</summary>
        public Dictionary<string, JsonNode> Preferences { get; } = new Dictionary<string, JsonNode>();

        /// <summary>Ids of inbox messages marked read.</summary>
        public HashSet<string> ReadInboxMessages { get; } = new HashSet<string>();

        /// <summary>Registered devices by device id.</summary>
        public Dictionary<string, JsonObject> Devices { get; } = new Dictionary<string, JsonObject>();

        /// <summary>History events received (users/{id}/history/).</summary>
        public List<JsonNode> HistoryEvents { get; } = new List<JsonNode>();
    }

    /// <summary>All users and the tokens issued to them (one instance per running service).</summary>
    public sealed class UserStore
    {
        private readonly ConcurrentDictionary<string, UserState> users = new ConcurrentDictionary<string, UserState>();
        private readonly ConcurrentDictionary<string, string> accessTokens = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> refreshTokens = new ConcurrentDictionary<string, string>();

        /// <summary>Sharing links by id: the link data that was posted.</summary>
        public ConcurrentDictionary<string, JsonObject> Links { get; } = new ConcurrentDictionary<string, JsonObject>();

        /// <summary>Client logs received (logs/).</summary>
        public ConcurrentQueue<JsonNode> ClientLogs { get; } = new ConcurrentQueue<JsonNode>();

        /// <summary>A random URL-safe string (hex) of the given number of bytes.</summary>
        public static string NewId(int bytes = 16)
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
        }

        public UserState CreateUser(string provider)
        {
            var user = new UserState("u" + NewId(8), provider);
            this.users[user.Id] = user;
            return user;
        }

        public UserState Find(string userId)
        {
            return userId != null && this.users.TryGetValue(userId, out var user) ? user : null;
        }

        /// <summary>Issues an access token for the user (null userId: a client token).</summary>
        public string IssueAccessToken(string userId)
        {
            var token = NewId();
            this.accessTokens[token] = userId ?? string.Empty;
            return token;
        }

        public string IssueRefreshToken(string userId)
        {
            var token = NewId();
            this.refreshTokens[token] = userId;
            return token;
        }

        /// <summary>The user of a refresh token, or null when it was never issued.</summary>
        public UserState UserOfRefreshToken(string refreshToken)
        {
            return refreshToken != null && this.refreshTokens.TryGetValue(refreshToken, out var id) ? this.Find(id) : null;
        }

        /// <summary>The user of an access token, or null (unknown token or client token).</summary>
        public UserState UserOfAccessToken(string accessToken)
        {
            return accessToken != null && this.accessTokens.TryGetValue(accessToken, out var id) ? this.Find(id) : null;
        }

        /// <summary>The user of the request's "Authorization: Bearer" token, or null.</summary>
        public UserState UserOf(HttpContext context)
        {
            return this.UserOfAccessToken(BearerToken(context));
        }

        /// <summary>The user for a users/{userId}/ path: the bearer's user when it is that user, else null (MusicServiceApp answers 401).</summary>
        public UserState UserFor(HttpContext context, string userId)
        {
            var user = this.UserOf(context);
            return user != null && user.Id == userId ? user : null;
        }

        public static string BearerToken(HttpContext context)
        {
            var header = (string)context.Request.Headers.Authorization;
            return header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
        }
    }
}
