using System;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using Newtonsoft.Json.Linq;
using GarvaTo.Private.Types.Gamification;

namespace GarvaTo.Private.Commands.Gamifcation
{
    /// <summary>
    /// A private command to set the game profile.
    /// </summary>
    internal sealed class SetProfileCommand : JsonMusicClientCommand<Response<IGamificationProfile>>
    {
        /// <summary>
        /// The <see cref="GarvaTo.Private.Types.Gamification.IGamificationProfile"/> to set.
        /// </summary>
        public IGamificationProfile GamificationProfile { get; set; }
        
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
        /// Gets the http method for this command.
        /// </summary>
        internal override HttpMethod HttpMethod
        {
            get { return HttpMethod.Put; }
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

            // PUT to the profile path replaces the stored profile.
            uri.AppendFormat("users/{0}/achievements/profile", UserId);
        }

        /// <summary>
        /// Builds the body of the request that is sent to the server.
        /// </summary>
        /// <returns>The body of the request.</returns>
		internal override string BuildRequestBody()
        {
            if (GamificationProfile == null)
            {
                throw new ArgumentException("GamificationProfile must be set.");
            }

            // The profile serializes itself; the server echoes the stored profile back.
            return GamificationProfile.ToJObject().ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// An overridable method that handles and processes the response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The complete response.</returns>
        internal override Response<IGamificationProfile> HandleRawResponse(Response<JObject> rawResponse)
        {
            return ItemResponseHandler(
                rawResponse,
                (jtoken, settings) => GarvaTo.Private.Types.Gamification.GamificationProfile.FromJToken(jtoken, settings));
        }
    }
}
