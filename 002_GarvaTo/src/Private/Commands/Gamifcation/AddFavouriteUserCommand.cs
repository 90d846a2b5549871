using System;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Gamification;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Gamifcation
{
    /// <summary>
    /// A private command to add a new favourite user.
    /// </summary>
    internal sealed class AddFavouriteUserCommand : JsonMusicClientCommand<ListResponse<IGamificationProfile>>
    {
        /// <summary>
        /// The hash of the public user id for the favourite user to add.
        /// </summary>
        public string FavouriteUserHash { get; set; }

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
        /// Gets the HTTP verb used to make the request.
        /// </summary>
        internal override HttpMethod HttpMethod
        {
            get { return HttpMethod.Put; }
        }

        /// <summary>
        /// Overridable that builds the body of the request from an inherited command.
        /// </summary>
        /// <returns>The body of the request.</returns>
        internal override string BuildRequestBody()
        {
            if (string.IsNullOrEmpty(FavouriteUserHash))
            {
                throw new ArgumentException("FavouriteUserHash must be set.");
            }

            JObject postDataObj = new JObject();
            postDataObj.Add(new JProperty("user-id-hash", FavouriteUserHash));
            // Formatting.None keeps the body compact on one line.
            return postDataObj.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Appends the part of the command's URI.
        /// </summary>
        /// <param name="uri">The URI.</param>
        internal override void AppendUriPath(StringBuilder uri)
        {
            // UserId comes from the base command; an empty value would build a path with an empty
            // segment, so it is rejected here.
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentException("UserId must be set.");
            }

            // This path is the same one the list and delete commands use; only the HTTP verb
            // differs.
            uri.AppendFormat("users/{0}/achievements/favourites", UserId);
        }

        /// <summary>
        /// An overridable method that handles and processes the response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The complete response.</returns>
        internal override ListResponse<IGamificationProfile> HandleRawResponse(Response<JObject> rawResponse)
        {
            // The response carries the updated favourites list under "profiles", not a single
            // added profile.
            return ListItemResponseHandler(
                rawResponse,
                "profiles",
                (jtoken, settings) => GamificationProfile.FromJToken(jtoken, settings));
        }
    }
}
