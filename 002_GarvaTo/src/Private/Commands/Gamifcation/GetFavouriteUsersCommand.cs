using System;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Gamification;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Gamifcation
{
    /// <summary>
    ///  A private command to get the list of favourite users.
    /// </summary>
    internal sealed class GetFavouriteUsersCommand : JsonMusicClientCommand<ListResponse<IGamificationProfile>>
    {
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

            // No HttpMethod override, so the base default verb is used for this read.
            uri.AppendFormat("users/{0}/achievements/favourites", UserId);
        }

        /// <summary>
        /// An overridable method that handles and processes the response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The complete response.</returns>
        internal override ListResponse<IGamificationProfile> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Profiles are read from the "profiles" array.
            return ListItemResponseHandler(
                rawResponse,
                "profiles",
                (jtoken, settings) => GamificationProfile.FromJToken(jtoken, settings));
        }
    }
}
