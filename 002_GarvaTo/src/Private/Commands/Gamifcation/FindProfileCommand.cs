using System;
using System.Collections.Generic;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Gamification;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Gamifcation
{
    /// <summary>
    /// A private command to find a game profile.
    /// </summary>
    internal sealed class FindProfileCommand : JsonMusicClientCommand<Response<IGamificationProfile>>
    {
        /// <summary>
        /// The nickname associated with the profile.
        /// </summary>
        public string Name { get; set; }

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

            // Shares the profile path with GetProfileCommand; the "q" query parameter is what
            // makes it a search by nickname.
            uri.AppendFormat("users/{0}/achievements/profile", UserId);
        }

        /// <summary>
        /// Builds the query string params that are part of the query string in the request.
        /// </summary>
        /// <returns>The query string params.</returns>
        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // Validation sits in the query builder, so a missing Name throws only when the query
            // string is built.
            if (string.IsNullOrEmpty(Name))
            {
                throw new ArgumentException("Name must be set.");
            }

            List<KeyValuePair<string, string>> queryString = new List<KeyValuePair<string, string>>();
            // Example: Name "bob" adds q=bob to the query string.
            queryString.Add(new KeyValuePair<string, string>("q", Name));
            return queryString;
        }

        /// <summary>
        /// An overridable method that handles and processes the response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The complete response.</returns>
        internal override Response<IGamificationProfile> HandleRawResponse(Response<JObject> rawResponse)
        {
            // A single profile is expected, not a list.
            return ItemResponseHandler(
                rawResponse,
                (jtoken, settings) => GamificationProfile.FromJToken(jtoken, settings));
        }
    }
}
