/*
 * Asks whether a user has a given kind of relationship by sending a HEAD request, so only the
 * status code carries the answer. With ArtistName set, the path stops at the relationship type and
 * the artist goes into a "name" query parameter. Otherwise the base path ending in EntityId is
 * used with the base query parameters. The base HandleRawResponse then passes the reply to
 * TryParseResponse, which maps the status code to a RelationshipStatus.
 */
using GarvaTo.Private.Types.Relationships;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Internal;

namespace GarvaTo.Private.Commands.Relationships
{
    internal class CheckRelationshipExistsCommand : RelationshipCommandBase<RelationshipStatus>
    {
        public string ArtistName { get; set; }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (this.ArtistName != null)
            {
                // Example: UserId u1 with Favourite gives users/u1/relationships/favourite/,
                // leaving out the entity id because the name parameter identifies the artist.
                uri.AppendFormat("users/{0}/relationships/{1}/", base.UserId, Enum.GetName(typeof(RelationshipTypes), this.RelationshipType).ToLowerInvariant());
            }
            else
            {
                base.AppendUriPath(uri);
            }
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            if (this.ArtistName != null)
            {
                var result = new List<KeyValuePair<string, string>>();

                result.Add(new KeyValuePair<string, string>("name", this.ArtistName));

                return result;
            }

            return base.BuildQueryStringParams();
        }

        internal override HttpMethod HttpMethod
        {
            get { return HttpMethod.Head; }
        }

        /// <summary>
        /// Called from the base HandleRawResponse only for a succeeded reply with a status code;
        /// returning false makes the base fall back to its item error handler.
        /// </summary>
        protected override bool TryParseResponse(Response<string> response, out RelationshipStatus relationshipStatus)
        {
            var httpStatusCode = response.StatusCode;
            if (httpStatusCode == System.Net.HttpStatusCode.OK)
            {
                relationshipStatus = RelationshipStatus.UserRelationshipExists;
                return true;
            }

            if (httpStatusCode == System.Net.HttpStatusCode.NotFound)
            {
                relationshipStatus = RelationshipStatus.NoRelationship;
                return true;
            }

            if (httpStatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                // source or target entity not found
                relationshipStatus = RelationshipStatus.EntityNotFound;
                return true;
            }

            relationshipStatus = RelationshipStatus.Unknown;

            return false;
        }
    }
}
