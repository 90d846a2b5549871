using System;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Gamification;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Gamifcation
{
    /// <summary>
    /// A private command to delete a favourite user.
    /// </summary>
    internal sealed class DeleteFavouriteUserCommand : JsonMusicClientCommand<ListResponse<IGamificationProfile>>
    {
        /// <summary>
        /// The hash of the public id for the favourite user to remove.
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
            get { return HttpMethod.Delete; }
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

            // The hash is a path segment here, not a body value, so both ids are checked before
            // the URI is built.
            if (string.IsNullOrEmpty(FavouriteUserHash))
            {
                throw new ArgumentException("FavouriteUserHash must be set.");
            }

            // Example: UserId "u1" and hash "h2" give "users/u1/achievements/favourites/h2".
            uri.AppendFormat("users/{0}/achievements/favourites/{1}", UserId, FavouriteUserHash);
        }

        /// <summary>
        /// An overridable method that handles and processes the response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The complete response.</returns>
        internal override ListResponse<IGamificationProfile> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Like the add command, this returns the remaining favourites under "profiles".
            return ListItemResponseHandler(
                rawResponse,
                "profiles",
                (jtoken, settings) => GamificationProfile.FromJToken(jtoken, settings));
        }
    }
}
