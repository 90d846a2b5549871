using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Response;
using GarvaTo.Private.Internal;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Collection
{
    /// <summary>
    /// A private command to get the list of media items in the user's collection.
    /// </summary>
    internal sealed class GetUserCollectionCommand : JsonMusicClientCommand<ListResponse<MusicItem>>
    {
        /// <summary>
        /// The new ETag to be returned to the caller.
        /// </summary>
        private string _newEtag;

        /// <summary>
        /// Collection calls use the 2.x API.
        /// </summary>
        const string v2 = "2.x/";

        /// <summary>
        /// Gets a value indicating whether to include metadata in the results or just product ids.
        /// </summary>
        public bool IncludeMetadata { get; set; }

        /// <summary>
        /// The currently held ETag.
        /// </summary>
        /// <remarks>
        /// This must be specified if polling for updates.
        /// </remarks>
        public string Etag { get; set; }

        internal override string BaseApiVersion
        {
            get
            {
                return v2;
            }
        }

        internal override bool RequiresCountryCode
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Runs before HandleRawResponse, which copies the captured ETag onto the result.
        /// </summary>
        public override void SetAdditionalResponseInfo(ResponseInfo responseInfo)
        {
            base.SetAdditionalResponseInfo(responseInfo);

            if (responseInfo.Headers.ContainsKey("Etag"))
            {
                // Only the first ETag header value is kept.
                _newEtag = responseInfo.Headers["Etag"].First<string>();
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // Path has a trailing slash; UserId is not checked.
            uri.AppendFormat("users/{0}/collection/", UserId);
        }

        /// <summary>
        /// An overridable method that copies the inherited parameters to the request headers.
        /// </summary>
        /// <returns>The headers for the request.</returns>
        internal override async Task<Dictionary<string, string>> BuildRequestHeadersAsync()
        {
            Dictionary<string, string> requestHeaders = await base.BuildRequestHeadersAsync();

            // Although the collection service supports both JSON & ATOM
            // we always want to use JSON so override the accept (set in the base method)
            // whether the request contains metadata or not.
            if (IncludeMetadata)
            {
                // With and without ETags
                requestHeaders["Accept"] = "application/vnd.garvato.collection.fat+json";
            }

            if (!String.IsNullOrEmpty(Etag))
            {
                // The ETag is wrapped in quotes for If-None-Match, e.g. Etag abc sends "abc".
                requestHeaders.Add("If-None-Match", string.Format("\"{0}\"", Etag));
            }

            return requestHeaders;
        }

        /// <summary>
        /// Builds the query string params that are part of the query string in the request.
        /// </summary>
        /// <returns>The query string params.</returns>
        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // Inherit parent params
            List<KeyValuePair<string, string>> queryString = base.BuildQueryStringParams();

            // Territory is always sent, even though RequiresCountryCode is false; a null
            // CountryCode still adds the key.
            queryString.Add(new KeyValuePair<string, string>("territory", ClientSettings.CountryCode));

            return queryString;
        }

        /// <summary>
        /// An overridable method that handles and processes the response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The complete response.</returns>
        internal override ListResponse<MusicItem> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Special error HTTP case when empty collection
            if (rawResponse.Succeeded &&
                rawResponse.StatusCode.HasValue &&
                rawResponse.StatusCode.Value == HttpStatusCode.NotFound)
            {
                // A 404 with the expected content type means an empty collection, returned as an
                // empty list with zero counts; other 404s fall through to normal handling.
                if (IsValidContentType(rawResponse))
                {
                    return new ListResponse<MusicItem>(
                        HttpStatusCode.NotFound,
                        new List<MusicItem>(),
                        0, 0, 0,
                        RequestId);
                }
            }

            var response = ListItemResponseHandler(rawResponse, ArrayNameItems, CreateItem);
            // Set after parsing so callers can poll with it later.
            response.ETag = _newEtag;
            return response;
        }

        /// <summary>
        /// Processes the raw return data and returns a list of media items.
        /// </summary>
        /// <param name="item">Raw item from return data.</param>
        /// <param name="settings">The settings.</param>
        /// <returns>List of media items.</returns>
        internal MusicItem CreateItem(JToken item, IMusicClientSettings settings = null)
        {
            // Without metadata the service returns only ids, so a bare Product holds just the id.
            if (IncludeMetadata)
            {
                return MusicItemParser.CreateItem(item, settings);
            }
            else
            {
                return new Product() { Id = item.Value<string>(ParamId) };
            }
        }
    }
}
