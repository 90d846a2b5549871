/*
 * Lists a user's relationships with music artists, optionally filtered by relationship type, with
 * paging parameters added to every request. A single filter goes into the path, two or more become
 * repeated relationtype query parameters, and a null or empty list asks for all types. Replies go
 * through the shared list handler, except a 404 with a valid content type, which becomes an empty
 * list that keeps the NotFound status.
 */
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Private.Types.Relationships;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GarvaTo.Private.Commands.Relationships
{
    internal class GetUserRelationshipsCommand : JsonMusicClientCommand<ListResponse<Relationship>>
    {
        public List<RelationshipTypes> FilterRelationships { get; set; }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (this.FilterRelationships != null && this.FilterRelationships.Count == 1)
            {
                // Example: UserId u1 with only Favourite gives users/u1/relationships/favourite/,
                // and no relationtype parameter is added.
                uri.AppendFormat("users/{0}/relationships/{1}/", base.UserId, FilterRelationships[0].ToString().ToLowerInvariant());
            }
            else
            {
                uri.AppendFormat("users/{0}/relationships/", base.UserId);
            }
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            var result = new List<KeyValuePair<string, string>>();

            if (this.FilterRelationships != null && this.FilterRelationships.Count > 1)
            {
                // Example: Favourite and Play give relationtype=favourite and relationtype=play.
                // This replaces the empty list, and entitytype and the paging parameters are
                // appended after it.
                result = FilterRelationships.Select(x => new KeyValuePair<string, string>("relationtype", Enum.GetName(typeof(RelationshipTypes), x).ToLowerInvariant())).ToList();
            }

            result.Add(new KeyValuePair<string, string>("entitytype", "musicartist"));

            result.AddRange(GetPagingParams());

            return result;
        }

        internal override ListResponse<Relationship> HandleRawResponse(Response<JObject> rawResponse)
        {
            return this.ListItemResponseHandlerWithFake404<Relationship>(rawResponse, ArrayNameItems, Relationship.FromJToken);
        }

        private ListResponse<T> ListItemResponseHandlerWithFake404<T>(Response<JObject> rawResult, string itemsName, JTokenConversionDelegate<T> converter)
        {
            // The 404 check applies only to a reply marked succeeded that carries a status code;
            // any other reply goes straight to the normal list handler.
            if (rawResult.Succeeded)
            {
                if (rawResult.StatusCode != null)
                {
                    // The service incorrectly returns value 404 code when no items are found.
                    if (rawResult.StatusCode.Value == System.Net.HttpStatusCode.NotFound &&
                        IsValidContentType(rawResult))
                    {
                        DebugLogger.Instance.WriteVerboseInfo("404 from service for no content found.");

                        List<T> emptyList = new List<T>();
                        int? count = 0;
                        int? offset = 0;
                        int? totalCount = 0;

                        // Count, total count and offset are all zero, so callers get an empty page
                        // instead of an error response.
                        return new ListResponse<T>(System.Net.HttpStatusCode.NotFound, emptyList, count, totalCount, offset, RequestId);
                    }
                }
            }

            return this.ListItemResponseHandler<T>(rawResult, itemsName, converter);
        }
    }
}
