/*
 * Fetches the mid-tier playlist as a conditional GET. A caller-supplied Etag is sent as a quoted
 * If-None-Match header. The reply's Etag header is captured in SetAdditionalResponseInfo and
 * copied onto the list response in HandleRawResponse, so the copied value is only current when the
 * response info has been set first. A succeeded 404 with the expected content type becomes an
 * empty list. Everything else is parsed as PlaylistItem entries under the items array.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using GarvaTo.Commands;
using GarvaTo.Internal.Response;

using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Playlists
{
    /// <summary>
    /// Used to get the Mid-Tier playlist.
    /// </summary>
    internal sealed class GetMidTierPlaylistCommand : JsonMusicClientCommand<ListResponse<Types.Playlists.PlaylistItem>>
    {
        /// <summary>
        /// Carries the reply's ETag from SetAdditionalResponseInfo to HandleRawResponse. It is left
        /// unchanged when the reply has no Etag header.
        /// </summary>
        private string _newEtag;

        /// <summary>
        /// Gets or sets the current etag value.
        /// </summary>
        public string Etag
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

        internal override string ContentType
        {
            get
            {
                return "application/vnd.garvato.playlist+json";
            }
        }

        public override void SetAdditionalResponseInfo(ResponseInfo responseInfo)
        {
            base.SetAdditionalResponseInfo(responseInfo);

            // When the header has several values, only the first one is kept.
            if (responseInfo.Headers.ContainsKey("Etag"))
            {
                _newEtag = responseInfo.Headers["Etag"].First();
            }
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // Starts from a new list instead of base.BuildQueryStringParams, so territory is the
            // only query parameter.
            var queryString = new List<KeyValuePair<string, string>>();
            queryString.Add(new KeyValuePair<string, string>("territory", ClientSettings.CountryCode));

            return queryString;
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("playlists/midtier");
        }

        internal async override Task<Dictionary<string, string>> BuildRequestHeadersAsync()
        {
            var headers = await base.BuildRequestHeadersAsync();
            if (!string.IsNullOrEmpty(Etag))
            {
                // The stored value is wrapped in double quotes, so abc123 is sent as "abc123".
                headers.Add("If-None-Match", string.Format("\"{0}\"", Etag));
            }

            return headers;
        }

        internal override ListResponse<Types.Playlists.PlaylistItem> HandleRawResponse(Response<JObject> rawResponse)
        {
            // A 404 counts as an empty playlist only when its content type is the expected one.
            // The result keeps the NotFound status with zero counts, and the ETag is not copied on
            // this path. A 404 with any other type goes to the generic list handler.
            if (rawResponse.Succeeded && rawResponse.StatusCode.HasValue &&
                rawResponse.StatusCode.Value == HttpStatusCode.NotFound &&
                IsValidContentType(rawResponse))
            {
                return new ListResponse<Types.Playlists.PlaylistItem>(
                    HttpStatusCode.NotFound,
                    new List<Types.Playlists.PlaylistItem>(),
                    0,
                    0,
                    0,
                    RequestId);
            }

            var listResponse = ListItemResponseHandler(
                rawResponse,
                ArrayNameItems,
                Types.Playlists.PlaylistItem.FromJToken);

            // ETag is not part of the API response
            listResponse.ETag = _newEtag;

            return listResponse;
        }
    }
}
