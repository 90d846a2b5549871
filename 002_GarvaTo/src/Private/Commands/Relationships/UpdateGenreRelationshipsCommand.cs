/*
 * Writes a user's genre taste by POSTing a compact JSON object to users/{UserId}/taste/genres
 * under the 2.x API version. Each item becomes one property named by its GenreId, with the
 * lowercased relationship type as its value. A succeeded 204 yields a plain Response, and any
 * other outcome goes to ErrorResponseHandler. UserId and Items must be set before the request is
 * built.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Net.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Relationships;

namespace GarvaTo.Private.Commands.Relationships
{
    /// <summary>
    /// Used to update multiple songs relationships with a user.
    /// </summary>
    internal class UpdateGenreRelationshipsCommand : RawMusicClientCommand<Response>
    {
        #region Overridden Properties

        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Post;
            }
        }

        internal override string ContentType
        {
            get
            {
                return ContentTypeJson;
            }
        }

        #endregion



        internal IEnumerable<GenreRelationship> Items
        {
            get;
            set;
        }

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
                return "2.x/";
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentNullException("UserId");
            }

            uri.AppendFormat("users/{0}/taste/genres", UserId);
        }

        internal override string BuildRequestBody()
        {
            if (Items == null)
            {
                throw new ArgumentNullException("Items");
            }

            var body = new JObject();
            // An item with GenreId g1 and a RelationshipType named X adds "g1":"x". JObject.Add
            // throws on a duplicate GenreId, so each genre may appear only once, and an empty
            // Items sends {}.
            foreach (var item in Items)
            {
                body.Add(item.GenreId, item.RelationshipType.ToString().ToLowerInvariant());
            }

            return body.ToString(Formatting.None);
        }

        internal override Response HandleRawResponse(Response<string> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                // Only 204 is success here; a succeeded 200 still goes to the error handler.
                if (rawResponse.StatusCode.HasValue && rawResponse.StatusCode.Value == System.Net.HttpStatusCode.NoContent)
                {
                    return new Response(rawResponse.StatusCode, RequestId);
                }
            }

            return ErrorResponseHandler(rawResponse);
        }
    }
}
