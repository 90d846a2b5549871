using System;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Gamification;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Gamifcation
{
    /// <summary>
    /// A private command to get the leaderboard information for a given leaderboard type.
    /// </summary>
    internal sealed class GetLeaderboardCommand : JsonMusicClientCommand<ListResponse<IGamificationProfile>>
    {
        /// <summary>
        /// The <see cref="LeaderboardType"/> to get.
        /// </summary>
        public LeaderboardType LeaderboardType { get; set; }

        /// <summary>
        /// States if this command requires a country code to be set.
        /// </summary>
        internal override bool RequiresCountryCode
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the content type for the request.
        /// </summary>
        internal override string ContentType
        {
            get { return ContentTypeJson; }
        }

        /// <summary>
        /// Appends the part of the command's URI.
        /// </summary>
        /// <param name="uri">The URI.</param>
        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentException("UserId must be set.");
            }

            // Only FavouriteUsers adds a suffix; every other LeaderboardType value falls through
            // to the global path.
            string leaderboardTypeUrl = LeaderboardType == 
                LeaderboardType.FavouriteUsers ? "/favourites" : string.Empty;
            
            // The default is the global leaderboard.
            uri.AppendFormat("users/{0}/achievements/leaderboard{1}", UserId, leaderboardTypeUrl);
        }

        /// <summary>
        /// An overridable method that handles and processes the response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The complete response.</returns>
        internal override ListResponse<IGamificationProfile> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Entries sit under "leaderboard" rather than "profiles".
            return ListItemResponseHandler(
                rawResponse,
                "leaderboard",
                (jtoken, settings) => GamificationProfile.FromJToken(jtoken, settings));
        }
    }
}
