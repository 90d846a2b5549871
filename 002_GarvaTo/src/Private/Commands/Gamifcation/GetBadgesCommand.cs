using System.Text;
using GarvaTo.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GarvaTo.Private.Types.Gamification;

namespace GarvaTo.Private.Commands.Gamifcation
{
    /// <summary>
    /// A private command to get the badges.
    /// </summary>
    internal sealed class GetBadgesCommand : JsonMusicClientCommand<ListResponse<IBadge>>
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
            // UserId is not checked here, unlike the other gamification commands; an empty id
            // yields "users//achievements".
            uri.AppendFormat("users/{0}/achievements", UserId);
        }

        /// <summary>
        /// An overridable method that handles and processes the response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The complete response.</returns>
        internal override ListResponse<IBadge> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Badges are read from the shared items array name.
            return ListItemResponseHandler(rawResponse, ArrayNameItems, Badge.FromJToken);
        }
    }
}
