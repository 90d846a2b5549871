/*
 * Fetches one relationship between a user and an artist. The artist is named either by ArtistName
 * as a query parameter or by EntityId at the end of the base path. TryParseResponse tells three
 * outcomes apart by status code: a parsed relationship, an artist absent from the catalogue, or an
 * artist in the catalogue with no relationship.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using GarvaTo.Internal.Parsing;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Relationships;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Relationships
{
    internal class GetUserRelationshipCommand : RelationshipCommandBase<RelationshipResponse>
    {
        public string ArtistName { get; set; }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (this.ArtistName != null)
            {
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

        protected override bool TryParseResponse(Response<string> response, out RelationshipResponse relationshipResponse)
        {
            switch(response.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    // ParseRelationshipResponse returns null for an empty 200 body, since it
                    // treats only Created as a success without content, so that case ends in the
                    // base error handler.
                    relationshipResponse = ParseRelationshipResponse(response.StatusCode.Value, response);
                    break;
                case System.Net.HttpStatusCode.BadRequest:
                    relationshipResponse = new RelationshipResponse { IsArtistInCatalogue = false };
                    break;
                case System.Net.HttpStatusCode.NotFound:
                    // NotFound is read as the artist being in the catalogue with no relationship,
                    // so Relationship stays null.
                    relationshipResponse = new RelationshipResponse { IsArtistInCatalogue = true };
                    break;
                default:
                    relationshipResponse = null;
                    break;
            }
                
            // A null result makes the base HandleRawResponse use its item error handler instead of
            // building a response.
            return relationshipResponse != null;
        }
    }
}
