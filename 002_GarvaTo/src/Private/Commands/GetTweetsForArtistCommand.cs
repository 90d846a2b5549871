/*
 * Requests the tweet list for one artist at creators/{ArtistId}/tweets/ and parses the items array
 * into a list response of Tweet.
 */
using System.Collections.Generic;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Types;
using GarvaTo.Private.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// Get a list of tweets for an artist.
    /// </summary>
    internal class GetTweetsForArtistCommand : JsonMusicClientCommand<ListResponse<Tweet>>
    {
        public string ArtistId { get; set; }
        public int TotalCount { get; set; }

        internal override string ContentType
        {
            get { return "vnd.nokia.ent.tweetlist+json"; }
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // A TotalCount of zero or below returns null, so no page size is sent. A count of 25
            // sends the items-per-page parameter with the value 25.
            if (TotalCount > 0)
            {
                var queryStringParams = new List<KeyValuePair<string, string>>();
                queryStringParams.Add(new KeyValuePair<string, string>(PagingItemsPerPage, TotalCount.ToString()));
                return queryStringParams;
            }
            return null;
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("creators/{0}/tweets/", ArtistId);
        }

        /// <summary>
        /// Each element of the items array is turned into a Tweet by Tweet.FromJToken, and
        /// ListItemResponseHandler handles the status and paging.
        /// </summary>
        internal override ListResponse<Tweet> HandleRawResponse(Response<JObject> rawResponse)
        {
            return ListItemResponseHandler(rawResponse, ArrayNameItems, Tweet.FromJToken);
        }
    }
}
