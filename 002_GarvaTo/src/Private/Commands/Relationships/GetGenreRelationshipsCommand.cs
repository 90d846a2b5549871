/*
 * Reads a user's genre taste list from users/{UserId}/taste/genres under the 2.x API version. A
 * succeeded 404 with the expected content type becomes an empty list with zero counts. Otherwise
 * the shared list handler parses the items array into GenreRelationship entries.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

using Newtonsoft.Json.Linq;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Relationships;

namespace GarvaTo.Private.Commands.Relationships
{
    /// <summary>
    /// Used to retrieve the Genre relationships a user has.
    /// </summary>
    internal class GetGenreRelationshipsCommand : JsonMusicClientCommand<ListResponse<GenreRelationship>>
    {
        internal override bool RequiresCountryCode
        {
            get
            {
                return false;
            }
        }

        internal override string BaseApiVersion
        {
            get
            {
                // The path for this command is built under 2.x/ instead of the base class version.
                return "2.x/";
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // An empty UserId also throws ArgumentNullException, with "UserId" as the parameter
            // name.
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentNullException("UserId");
            }

            uri.AppendFormat("users/{0}/taste/genres", UserId);
        }

        internal override ListResponse<GenreRelationship> HandleRawResponse(Response<JObject> rawResponse)
        {
            // A 404 with another content type is not treated as empty and goes to
            // ListItemResponseHandler.
            if (rawResponse.Succeeded && rawResponse.StatusCode.HasValue &&
                rawResponse.StatusCode.Value == HttpStatusCode.NotFound && IsValidContentType(rawResponse))
            {
                return new ListResponse<GenreRelationship>(
                HttpStatusCode.NotFound,
                new List<GenreRelationship>(),
                0,
                0,
                0,
                RequestId);
            }

            return ListItemResponseHandler(rawResponse, ArrayNameItems, GenreRelationship.FromJToken);
        }
    }
}
