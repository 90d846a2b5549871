/*
 * Creates or updates a user relationship with a PUT, and maps the reply's status to a
 * RelationshipResponse in TryParseResponse. AddRelationshipForNameCommand reuses that mapping, but
 * sends a POST to the user's relationships collection for the chosen type and passes the artist's
 * name as a query parameter.
 */
using System.Net;
using System.Net.Http;
using System.Text;

namespace GarvaTo.Private.Commands.Relationships
{
    using global::GarvaTo.Commands;
    using global::GarvaTo.Private.Types.Relationships;

    /// <summary>
    /// Used to add (create or update) a relationship between a user and a song.
    /// </summary>
    internal class AddRelationshipCommand : RelationshipCommandBase<RelationshipResponse>
    {
        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Put;
            }
        }

        protected override bool TryParseResponse(Response<string> response, out RelationshipResponse relationshipResponse)
        {
            relationshipResponse = null;
            // StatusCode.Value throws if the status code is null. 200 and 201 parse the body, and
            // 204 means the artist is in the catalogue. A 404 with the expected content type means
            // the artist is not in the catalogue. For 202, 203, any other code, or a 404 with
            // another content type, the result stays null.
            switch (response.StatusCode.Value)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                    relationshipResponse = ParseRelationshipResponse(response.StatusCode.Value, response);
                    break;
                case HttpStatusCode.NoContent:
                    relationshipResponse = new RelationshipResponse { IsArtistInCatalogue = true };
                    break;
                case HttpStatusCode.NotFound:
                    if (IsValidContentType(response))
                    {
                        relationshipResponse = new RelationshipResponse { IsArtistInCatalogue = false };
                    }

                    break;
                case HttpStatusCode.Accepted:
                case HttpStatusCode.NonAuthoritativeInformation:
                    break;
            }

            // Returns true only when one of the branches above built a response.
            return relationshipResponse != null;
        }
    }

    /// <summary>
    /// Used to add (create or update) a relationship between a user and an artist by artist name.
    /// </summary>
    internal class AddRelationshipForNameCommand : AddRelationshipCommand
    {
        public string ArtistName { get; set; }

        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Post;
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // The enum name is lowercased for the path, so a RelationshipType named X gives
            // users/{UserId}/relationships/x/. Enum.GetName returns null for an undefined value,
            // and then ToLowerInvariant throws.
            uri.AppendFormat("users/{0}/relationships/{1}/", UserId, System.Enum.GetName(typeof(RelationshipTypes), RelationshipType).ToLowerInvariant());
        }

        internal override System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // Checked while the query is built, so a missing name fails before any request is
            // sent. name is the only query parameter.
            if (string.IsNullOrEmpty(ArtistName))
            {
                throw new System.ArgumentException("ArtistName cannot be null or empty");
            }

            var queryParams = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
            queryParams.Add(new System.Collections.Generic.KeyValuePair<string, string>("name", ArtistName));

            return queryParams;
        }
    }
}
