using System;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Gamification;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Gamifcation
{
    /// <summary>
    /// A private command to get the game profile.
    /// </summary>
    internal sealed class GetProfileCommand : JsonMusicClientCommand<Response<IGamificationProfile>>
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

            // Same path as SetProfileCommand; the verb separates read from write.
            uri.AppendFormat("users/{0}/achievements/profile", UserId);
        }

        /// <summary>
        /// An overridable method that handles and processes the response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The complete response.</returns>
        internal override Response<IGamificationProfile> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Parses one profile from the response root.
            return ItemResponseHandler(
                rawResponse,
                (jtoken, settings) => GamificationProfile.FromJToken(jtoken, settings));
        }
    }
}
