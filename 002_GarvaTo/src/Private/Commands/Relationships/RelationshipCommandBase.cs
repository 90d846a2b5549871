using GarvaTo.Commands;
using GarvaTo.Internal.Parsing;
using GarvaTo.Private.Types.Relationships;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Text;

namespace GarvaTo.Private.Commands.Relationships
{
    /// <summary>
    /// Base for single-relationship commands on a raw string reply; subclasses turn status codes
    /// into a typed result.
    /// </summary>
    internal abstract class RelationshipCommandBase<T> : RawMusicClientCommand<Response<T>>
    {
        /// <summary>
        /// Gets or sets the type of the relationship.
        /// </summary>
        /// <value>
        /// The type of the relationship.
        /// </value>
        public RelationshipTypes RelationshipType { get; set; }

        /// <summary>
        /// Gets or sets the entity id of the relational entity.
        /// </summary>
        /// <value>
        /// The entity id.
        /// </value>
        public string EntityId { get; set; }

        /// <summary>
        /// Appends the URI path.
        /// </summary>
        /// <param name="uri">The URI.</param>
        internal override void AppendUriPath(StringBuilder uri)
        {
            // Example: user "u1", type Favourite, entity "a9" gives
            // "users/u1/relationships/favourite/a9".
            uri.AppendFormat("users/{0}/relationships/{1}/{2}", this.UserId, Enum.GetName(typeof(RelationshipTypes), this.RelationshipType).ToLowerInvariant(), this.EntityId);
        }

        /// <summary>
        /// Handles the raw response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns></returns>
        internal override Response<T> HandleRawResponse(Response<string> rawResponse)
        {
            // A missing status code or a failed request skips parsing and goes straight to the
            // error handler.
            if (rawResponse.Succeeded && rawResponse.StatusCode.HasValue)
            {
                // 204 no content seems to return an empty response with no content type
                if (string.IsNullOrEmpty(rawResponse.Result) || IsValidContentType(rawResponse))
                {
                    T relationshipResponse;
                    if (this.TryParseResponse(rawResponse, out relationshipResponse))
                    {
                        return new Response<T>(rawResponse.StatusCode, relationshipResponse, RequestId);
                    }
                }
            }

            return this.ItemErrorResponseHandler<T>(rawResponse);
        }

        protected abstract bool TryParseResponse(Response<string> response, out T result);

        /// <summary>
        /// A body gives a parsed relationship, though Relationship may be null if parsing failed. A
        /// bodiless 201 counts as in the catalogue with no relationship, and any other bodiless
        /// reply yields null.
        /// </summary>
        protected RelationshipResponse ParseRelationshipResponse(HttpStatusCode httpStatusCode, Response<string> response)
        {
            if (!string.IsNullOrEmpty(response.Result))
            {
                var json = ParseHelper.ParseWithDate(response.Result);
                var relationship = Relationship.FromJToken(json, ClientSettings);

                return new RelationshipResponse { IsArtistInCatalogue = true, Relationship = relationship };
            }

            if (httpStatusCode == HttpStatusCode.Created)
            {
                return new RelationshipResponse { IsArtistInCatalogue = true };
            }

            return null;
        }
    }
}
