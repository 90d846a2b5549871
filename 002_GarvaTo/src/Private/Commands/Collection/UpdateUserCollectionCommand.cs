/*
 * Sends a batch of collection changes for a user to the 2.x API and counts the request as
 * successful only when the server replies 204 No Content. The new Etag is read from the reply
 * headers in SetAdditionalResponseInfo and stored in a field. HandleRawResponse then places that
 * stored value in the returned Response, so the header hook has to run first for the tag to
 * appear.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Internal.Response;
using GarvaTo.Private.Types.Collection;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Collection
{
    /// <summary>
    /// A private command to update a user's media collection.
    /// </summary>
    internal sealed class UpdateUserCollectionCommand : RawMusicClientCommand<Response>
    {
        /// <summary>
        /// Stays null unless SetAdditionalResponseInfo has run and found an Etag header;
        /// HandleRawResponse passes on whatever value it holds at that point.
        /// </summary>
        private string _newEtag;

        /// <summary>
        /// The items to be added / removed to the collection.
        /// </summary>
        public CollectionChangeItem[] Changes { get; set; }

        internal override HttpMethod HttpMethod { get { return HttpMethod.Post; } }

        internal override string BaseApiVersion { get { return "2.x/"; } }

        internal override bool RequiresCountryCode { get { return false; } }

        internal override string ContentType { get { return "application/vnd.garvato.collectionchanges+json"; } }

        public override void SetAdditionalResponseInfo(ResponseInfo responseInfo)
        {
            base.SetAdditionalResponseInfo(responseInfo);

            if (responseInfo.Headers.ContainsKey("Etag"))
            {
                // Takes only the first value when the header repeats.
                _newEtag = responseInfo.Headers["Etag"].First<string>();
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("users/{0}/collection/", UserId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            List<KeyValuePair<string, string>> queryString = base.BuildQueryStringParams();
            // The country code goes in the query string rather than the path, since
            // RequiresCountryCode is false.
            queryString.Add(new KeyValuePair<string, string>("territory", ClientSettings.CountryCode));
            return queryString;
        }

        internal override string BuildRequestBody()
        {
            var postDataObj = new JObject();
            postDataObj.Add("type", "collectionchanges");

            // Changes must be non-null, because Select throws on null; an empty array posts an
            // empty items array, and each change serialises itself using the client settings.
            postDataObj.Add(ArrayNameItems, new JArray
            {
                Changes.Select(c => c.ToJToken(ClientSettings))
            });

            return postDataObj.ToString(Newtonsoft.Json.Formatting.None);
        }

        internal override Response HandleRawResponse(Response<string> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                // Only 204 counts as success here; a succeeded 200 or any other status still goes
                // to ErrorResponseHandler.
                if (rawResponse.StatusCode.HasValue && rawResponse.StatusCode.Value == HttpStatusCode.NoContent)
                {
                    return new Response(rawResponse.StatusCode, RequestId, null, _newEtag);
                }
            }

            return ErrorResponseHandler(rawResponse);
        }
    }
}
