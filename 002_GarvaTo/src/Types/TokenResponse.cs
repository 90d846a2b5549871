using System;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// The OAuth2 token that the service's token endpoint gives.
    /// </summary>
    public sealed class TokenResponse
    {
        /// <summary>
        /// Gets the access token to send as the user's bearer token.
        /// </summary>
        public string AccessToken { get; private set; }

        /// <summary>
        /// Gets the token that gets a new access token when this one expires.
        /// </summary>
        public string RefreshToken { get; private set; }

        /// <summary>
        /// Gets when the access token expires (UTC).
        /// </summary>
        public DateTime ExpiresUtc { get; private set; }

        /// <summary>
        /// Gets the id of the user the token is for; null for a client token.
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// Reads "access_token", "refresh_token", "expires_in" (seconds from now) and "userid".
        /// </summary>
        internal static TokenResponse FromJToken(JToken item, IMusicClientSettings settings)
        {
            return new TokenResponse
            {
                AccessToken = item.Value<string>("access_token"),
                RefreshToken = item.Value<string>("refresh_token"),
                ExpiresUtc = DateTime.UtcNow.AddSeconds(item.Value<int>("expires_in")),
                UserId = item.Value<string>("userid")
            };
        }
    }
}
